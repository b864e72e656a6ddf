/*
 * Pairs an access token string with the DateTime at which it expires.
 */
using System;

namespace Bridario.MobileApp.Client.Core.Models
{
    public class TokenProperties
    {
        public string Token { get; set; }
        public DateTime ExpirationDate { get; set; }
    }
}

/*
 * Defines a promo-code check: the request sends a user Guid and the code, and the reply returns a
 * message text and an IsValid flag.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.OrangePromoDTOs
{
    public class VerifyOrangePromoCodeRequest
    {
        public Guid UserId { get; set; }
        public string Code { get; set; }
    }
    public class VerifyOrangePromoCodeResponse
    {
        public string ResponseMsg { get; set; }
        public bool IsValid { get; set; }
    }
}

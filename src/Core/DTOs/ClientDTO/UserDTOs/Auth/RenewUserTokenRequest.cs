/*
 * Identifies a user by id and phone number and supplies the old token.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Auth
{
    public class RenewUserTokenRequest
    {
        public Guid Id { get; set; }
        public string PhoneNumber { get; set; }
        public string OldToken { get; set; }
    }
}

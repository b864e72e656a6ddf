/*
 * Selects one address id as the current address for the given user id.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Address
{
    public class PutCurrentAddressRequest
    {
        public Guid UserId { get; set; }
        public int AddressId { get; set; }
    }
}

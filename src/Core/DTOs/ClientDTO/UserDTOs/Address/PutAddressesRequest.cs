/*
 * Bundles a user id with a collection of PutAddressItemRequest entries for that user.
 */
using System;
using System.Collections.Generic;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Address
{
    public class PutAddressesRequest
    {
        public Guid UserId { get; set; }
        public ICollection<PutAddressItemRequest> Addresses { get; set; }
    }
}

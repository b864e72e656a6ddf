/*
 * Links a user id to a provider id; both are Guids.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider
{
    public class FavouriteProviderRequest
    {
        public Guid UserId { get; set; }
        public Guid ProviderId { get; set; }
    }
}

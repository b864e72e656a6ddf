/*
 * Describes one provider entry: its id, name, phone and profile picture, a double Rate with the
 * TotalRates count, and identity-verified and certified flags.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider
{
    public class GetFavouriteProvidersByUserIdResponse
    {
        public Guid ProviderId { get; set; }
        public string ProviderName { get; set; }
        public string ProviderPhoneNumber { get; set; }
        public string ProviderProfilePicture { get; set; }
        public double Rate { get; set; }
        public int TotalRates { get; set; }
        public bool IsIdentityVerified { get; set; }
        public bool IsCertified { get; set; }
    }
}

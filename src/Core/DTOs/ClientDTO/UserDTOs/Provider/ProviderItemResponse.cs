/*
 * Adds verification and certification flags, a note count and the provider's UserType to the
 * fields of the ProviderItem base.
 */
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider
{
    public class ProviderItemResponse : ProviderItem
    {
        public bool IsIdentityVerified { get; set; }
        public bool IsCertified { get; set; }
        public int TotalNotes { get; set; }
        public UserType ProviderType { get; set; }
    }
}

/*
 * Returns two separate provider sequences: plain ProviderItemResponse entries and
 * BoostProviderItemResponse entries.
 */
using System.Collections.Generic;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider
{
    public class GerProvidersResponse
    {
        public IEnumerable<ProviderItemResponse> Providers { get; set; }
        public IEnumerable<BoostProviderItemResponse> BoostProviders { get; set; }
    }
}

/*
 * Looks up service providers through ProviderFindController: one provider's profile as seen by a
 * given user, and provider lists found by keyword or by category around a longitude/latitude
 * point. Each call runs only when GlobalServices.IsNetworkAccessOpen allows it. It returns the
 * payload only for status 200 and null otherwise, with exceptions passed to
 * TrackServices.TrackException.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider;
using Bridario.MobileApp.Client.Infrastructure.API.Controllers.ClientControllers;

namespace Bridario.MobileApp.Client.ClientApp.Services.ClientServices
{
    using GlobalServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices.GlobalServices;
    public static class ProviderFindServices
    {
        public static async Task<ProviderProfileResponse> GetProviderProfileAsync(Guid providerId, Guid userId)
        {
            try
            {
                if (await GlobalServices.IsNetworkAccessOpen(true))
                {
                    var response = await ProviderFindController.GetProviderProfileAsync(providerId, userId);
                    // The response is cast to GlobalResponse<ProviderProfileResponse> to reach
                    // Object. If the runtime type differs, the cast throws, the catch records it,
                    // and the method returns null.
                    if (response != null && response.Status.Code == 200)
                        return ((Infrastructure.API.Models.GlobalResponse<ProviderProfileResponse>)response).Object;
                }
            }
            catch (Exception exc)
            {
                TrackServices.TrackException(exc, nameof(ProviderFindServices), nameof(GetProviderProfileAsync));
            }
            return null;
        }

        public static async Task<List<ProviderItemResponse>> FindProvidersByKeywordAsync(string keyword, double longitude, double latitude)
        {
            try
            {
                // A null or empty keyword skips the request and returns null, the same result as
                // being offline, so a blank search and a failure look alike to the caller.
                if (await GlobalServices.IsNetworkAccessOpen(true) && !string.IsNullOrEmpty(keyword))
                {
                    var response = await ProviderFindController.FindProvidersByKeywordAsync(keyword, longitude, latitude);
                    if (response != null && response.Status.Code == 200)
                        return ((Infrastructure.API.Models.GlobalResponse<List<ProviderItemResponse>>)response).Object;
                }
            }
            catch (Exception exc)
            {
                TrackServices.TrackException(exc, nameof(ProviderFindServices), nameof(FindProvidersByKeywordAsync));
            }
            return null;
        }

        /// <summary>
        /// Returns a single GerProvidersResponse for the category rather than a list; catId,
        /// longitude and latitude are passed through unchanged.
        /// </summary>
        public static async Task<GerProvidersResponse> FindProvidersPerCategoryAsync(int catId, double longitude, double latitude)
        {
            try
            {
                if (await GlobalServices.IsNetworkAccessOpen(true))
                {
                    var response = await ProviderFindController.FindProvidersPerCategoryAsync(catId, longitude, latitude);
                    if (response != null && response.Status.Code == 200)
                        return ((Infrastructure.API.Models.GlobalResponse<GerProvidersResponse>)response).Object;
                }
            }
            catch (Exception exc)
            {
                TrackServices.TrackException(exc, nameof(ProviderFindServices), nameof(FindProvidersPerCategoryAsync));
            }
            return null;
        }
    }
}

/*
 * Supplies the governorate list, cache first. Unless forceRefresh is set, a cached list in the
 * Governorates table is returned without a network call; otherwise, or when nothing is cached, the
 * list is fetched online and written back to the cache for later calls.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.DTOs.GovernorateDTO;
using Bridario.MobileApp.Client.Infrastructure.API.Controllers.ClientControllers;
using Bridario.MobileApp.Client.Infrastructure.API.Models;
using Bridario.MobileApp.Client.Infrastructure.Cache;
using Bridario.MobileApp.Client.Infrastructure.Cache.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Bridario.MobileApp.Client.ClientApp.Services.ClientServices
{
    using AppServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
    public static class GovernorateServices
    {
        public static async Task<List<GetGovernoratesResponse>> GetGovernoratesAsync(bool forceRefresh = false)
        {
            try
            {
                //Check the governorates in the cache table
                if (!forceRefresh)
                {
                    // A cached list that is empty but not null is still returned; only a null
                    // entry leads to a fetch.
                    var govCategory = await CacheServices<List<GetGovernoratesResponse>>.GetDataAsync(DataTableName.Governorates);
                    if (govCategory != null)
                        return govCategory;
                }
                //Send request to get new data
                if (await AppServices.GlobalServices.IsNetworkAccessOpen(true))
                {
                    // With forceRefresh set and no network, null is returned even when the cache
                    // holds a list.
                    var response = await GovernorateController.GetGovernoratesAsync();
                    // A null reply or a 500 returns null at once; other non-200 codes fall through
                    // to the same null at the end, and the cache is left as it was.
                    if (response == null || response.Status.Code == 500)
                        return null;
                    else if (response.Status.Code == 200)
                    {
                        var result = (GlobalResponse<List<GetGovernoratesResponse>>)response;
                        //Save data
                        await CacheServices<dynamic>.PostDataAsync(result.Object, DataTableName.Governorates);
                        return result.Object;
                    }
                }
            }
            catch (Exception ex)
            {
                AppServices.TrackServices.TrackException(ex, nameof(GovernorateServices), nameof(GetGovernoratesAsync));
            }
            return null;
        }

    }
}

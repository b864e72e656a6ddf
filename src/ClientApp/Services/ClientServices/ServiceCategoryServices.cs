/*
 * Supplies the service category list and uploads per-category daily click counts. Categories are
 * looked up in three tiers: the in-memory AppConfigCurrentUser.Categories, then the Categories
 * cache table, then ServiceCategoryController. A network result is written back to both the cache
 * and memory. The click upload clears its cache table only once the server answers 201.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.ServiceCategoryDTOs;
using Bridario.MobileApp.Client.Infrastructure.API.Controllers.ClientControllers;
using Bridario.MobileApp.Client.Infrastructure.Cache;
using Bridario.MobileApp.Client.Infrastructure.Cache.Services;

namespace Bridario.MobileApp.Client.ClientApp.Services.ClientServices
{
    using GlobalServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices.GlobalServices;
    public static class ServiceCategoryServices
    {
        public static async Task<List<ServiceCategory>> GetServiceCategoriesAsync(bool forceRefresh = false)
        {
            try
            {
                if (!forceRefresh)
                {
                    // A null or empty in-memory list falls through to the cache. A cached list is
                    // returned whenever it is non-null, even when empty, and is not copied into
                    // AppConfigCurrentUser.Categories.
                    if (AppConfigCurrentUser.Categories != null && AppConfigCurrentUser.Categories.Count > 0)
                        return AppConfigCurrentUser.Categories;

                    var listCateg = await CacheServices<List<ServiceCategory>>.GetDataAsync(DataTableName.Categories);
                    if (listCateg != null) return listCateg;
                }

                if (await GlobalServices.IsNetworkAccessOpen(true))
                {
                    // No status code is checked on this call; a non-null Object is enough. A null
                    // response throws inside the try, so the method returns null.
                    var categories = (await ServiceCategoryController.GetServiceCategoriesAsync()).Object;
                    if (categories != null)
                    {
                        await CacheServices<object>.PostDataAsync(categories, DataTableName.Categories);
                        AppConfigCurrentUser.Categories = categories;
                        return categories;
                    }
                }
            }
            catch (Exception exc)
            {
                TrackServices.TrackException(exc, nameof(ServiceCategoryServices), nameof(GetServiceCategoriesAsync));
            }
            return null;
        }

        public static async Task<bool> PostCategoryDailyClickAsync(List<PostCategoryDailyClicksItemResponse> list)
        {
            try
            {
                // Of all the calls in these services, this is the only one that passes false to
                // IsNetworkAccessOpen.
                if (await GlobalServices.IsNetworkAccessOpen(false))
                {
                    var response = await ServiceCategoryController.PostCategoryDailyClickAsync(list);
                    if (response != null && response.Status.Code == 201)
                    {
                        // The cached daily clicks are removed only after a 201. Offline, other
                        // codes or exceptions leave the cache table untouched and return false.
                        await CacheServices<object>.RemoveDataAsync(DataTableName.ServiceCategoryDailyClicks);
                        return true;
                    }
                }
            }
            catch (Exception exc)
            {
                TrackServices.TrackException(exc, nameof(ServiceCategoryServices), nameof(GetServiceCategoriesAsync));
            }
            return false;
        }
    }
}

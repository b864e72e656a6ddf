/*
 * Fetches the general settings for the current platform and caches two parts of them: the update
 * record that AppUpdateServices reads and the banners state. IsBannersEnabledAsync reads that
 * state back, so GetAppUpdateAsync must first have succeeded with network access for a cached
 * value to exist. Calls with no network or a non-200 status leave the earlier cached values in
 * place.
 */
using System;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.Infrastructure.API.Controllers.AppControllers;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Infrastructure.Cache.Services;
using Bridario.MobileApp.Client.Infrastructure.Cache;

namespace Bridario.MobileApp.Client.ClientApp.Services.AppServices
{
    using GlobalServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices.GlobalServices;
    public static class GeneralSettingsServices
    {
        public static async Task GetAppUpdateAsync()
        {
            try
            {
                var isnetworkUp = await GlobalServices.IsNetworkAccessOpen();
                if (isnetworkUp)
                {
                    // The OS type comes from AppUpdateServices.GetOsType, so every non-iOS device
                    // asks for the Android settings.
                    var result = await GeneralSettingsController.GetSettingsAsync(AppUpdateServices.GetOsType());
                    if (result != null && result.Status.Code == 200)
                    {
                        var resObj = result;
                        // The update record is written before the banners state; if the first
                        // write throws, the second is skipped and the exception is tracked.
                        await CacheServices<object>.PostDataAsync(resObj.Object.AppUpdateStatus, DataTableName.AppUpdate);
                        await CacheServices<object>.PostDataAsync(resObj.Object.BannersState, DataTableName.BannerState);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.TrackException(nameof(AppUpdateServices), nameof(GetAppUpdateAsync));
            }
        }

        public static async Task<bool> IsBannersEnabledAsync()
        {
            try
            {
                var state = await CacheServices<Core.DTOs.AppDTOs.BannersDTOs.GetBannersStateResponse>.GetDataAsync(DataTableName.BannerState);
                if (state != null)
                {
                    return state.IsEnable;
                }
            }
            catch (Exception ex)
            {
                ex.TrackException(nameof(GeneralSettingsServices), nameof(IsBannersEnabledAsync));
            }
            // A missing state or a failed read leaves banners enabled.
            return true;
        }

    }
}

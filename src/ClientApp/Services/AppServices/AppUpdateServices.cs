/*
 * Decides whether a newer app version exists and shows an update prompt. ShowUpdatePopUpAsync
 * reads the cached update record that GeneralSettingsServices stores. Only for a forced update
 * newer than the running version does it push a confirm popup, passing both views whether the
 * force date is past. IsThereNewUpdateAsync gives a separate yes or no from the same cache, and
 * GetOsType picks the platform value sent when the settings are fetched.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using Bridario.MobileApp.Client.Infrastructure.Cache.Services;
using Bridario.MobileApp.Client.Infrastructure.Cache;
using Bridario.MobileApp.Client.AppToolKit.Controls.Popups;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.DTOs.AppDTOs.AppUpdateDTOs;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.ClientApp.Services.AppServices
{
    public class AppUpdateServices
    {
        /// <summary>
        /// Set by ShowUpdatePopUpAsync to whether the force date has passed. It stays false until
        /// the popup is first built and keeps its last value when later calls skip the popup.
        /// </summary>
        public static bool IsForcedPopUp { get; set; } = false;

        public static async Task ShowUpdatePopUpAsync()
        {
            try
            {
                var update = await CacheServices<GetAppUpdateByIdResponse>.GetDataAsync(DataTableName.AppUpdate);
                if (update != null && update.IsForced)
                {
                    // Track records the running version in VersionTracking's history before
                    // CurrentVersion is read.
                    VersionTracking.Track();
                    if (IsNewUpdate(VersionTracking.CurrentVersion, update.Version))
                    {
                        // Compare is positive only when the current UTC time is strictly later
                        // than ForceUpdateDate, so an equal time gives false.
                        var status = DateTime.Compare(DateTime.UtcNow, update.ForceUpdateDate) > 0;
                        IsForcedPopUp = status;
                        var viewItem =
                            new ConfirmView(LanguageServices.Instance.Resources["Update_Available"],
                            LanguageServices.Instance.Resources["UpdateApp_Description"],
                            LanguageServices.Instance.Resources["Update_App"],
                            status,
                                async () =>
                                {
                                    try
                                    {
                                        await Application.Current.MainPage.Navigation.PopPopupAsync();
                                    }
                                    catch (Exception ex)
                                    {
                                        ex.TrackException(nameof(AppUpdateServices), "ShowUpdatePopUpAsync --> Cancel Action");
                                    }
                                },
                                () =>
                                {
                                    try
                                    {
                                        Device.OpenUri(new Uri("https://store-link.example/rate"));
                                    }
                                    catch (Exception ex)
                                    {
                                        ex.TrackException(nameof(AppUpdateServices), "ShowUpdatePopUpAsync --> Confirm Action");
                                    }
                                });

                        // status goes to PopupView as well, and true asks for an animated push.
                        await Xamarin.Forms.Application.Current.MainPage.Navigation
                        .PushPopupAsync(new PopupView(status, viewItem), true);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.TrackException(nameof(AppUpdateServices), nameof(ShowUpdatePopUpAsync));
            }
        }

        /// <summary>
        /// Compares single characters of the version strings by position, so 0 is the first
        /// character, 2 the third and 4 the fifth, not version parts. A later character counts
        /// only while the earlier ones are equal.
        /// </summary>
        public static async Task<bool> IsThereNewUpdateAsync()
        {
            try
            {
                var update = await CacheServices<GetAppUpdateByIdResponse>.GetDataAsync(DataTableName.AppUpdate);
                if (update != null)
                {
                    VersionTracking.Track();
                    // Example: update "1.10.0" against current "1.9.0" matches at index 0, then
                    // compares '1' with '9' at index 2, so no branch returns true and the result
                    // is false. A string shorter than five characters throws, and that is caught,
                    // giving false.
                    if (update.Version[0] > VersionTracking.CurrentVersion[0])
                    {
                        return true;
                    }
                    else if (update.Version[0] == VersionTracking.CurrentVersion[0] && update.Version[2] > VersionTracking.CurrentVersion[2])
                    {
                        return true;
                    }
                    else if (update.Version[0] == VersionTracking.CurrentVersion[0] && update.Version[2] == VersionTracking.CurrentVersion[2]
                        && update.Version[4] > VersionTracking.CurrentVersion[4])
                    {
                        return true;
                    }

                }
            }
            catch (Exception ex)
            {
                ex.TrackException(nameof(AppUpdateServices), nameof(IsThereNewUpdateAsync));
            }
            return false;
        }

        /// <summary>
        /// Every platform other than iOS maps to Android.
        /// </summary>
        public static UpdateOsType GetOsType()
        {
            if (Device.RuntimePlatform == Device.iOS)
                return UpdateOsType.IOS;

            return UpdateOsType.Android;
        }

        /// <summary>
        /// Compares dot-separated parts as integers up to the shorter part count. For example,
        /// current "1.9.3" against update "1.10" returns true at the second part, since 10 &gt; 9.
        /// When every shared part is equal the result is false, so "1.2" against "1.2.1" gives
        /// false. A part that is not a number throws into the caller's catch.
        /// </summary>
        static bool IsNewUpdate(string currentVersion, string updateVersion)
        {
            var currentSplit = currentVersion.Split('.');

            var updateSplit = updateVersion.Split('.');

            int count = 0;

            var currentCount = currentSplit.Count();
            var updateCount = updateSplit.Count();

            // All three branches end up with the smaller of the two counts.
            if (currentCount == updateCount)
            {
                count = currentCount;
            }
            else if (currentCount < updateCount)
            {
                count = currentCount;
            }
            else
            {
                count = updateCount;
            }

            for (int i = 0; i < count; i++)
            {
                var curNum = Convert.ToInt32(currentSplit[i]);
                var updNum = Convert.ToInt32(updateSplit[i]);

                if (updNum > curNum)
                    return true;
                if (curNum > updNum)
                    return false;
            }

            return false;
        }
    }
}

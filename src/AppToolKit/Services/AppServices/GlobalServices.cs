/*
 * Static helpers for app start-up and shared device tasks. After launch, InitNavigationAsync reads
 * the cached user, lands them on the user home, provider home or trial-expired page, and then may
 * stack the recent providers page on top. InitDependencies separately subscribes to push topics,
 * offers an app update and counts launches to time store review prompts. Status bar colours go
 * through SetStatusBarColor, which records each applied colour in StatusBarThemes so
 * ReturnLastStatusBarColor can step back one level. Other members fetch the current address, check
 * connectivity, show a sign-up prompt, read colour resources and censor text.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls.Popups;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views;
using Bridario.MobileApp.Client.AppToolKit.DependencyServices;
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Extensions;
using Bridario.MobileApp.Client.AppToolKit.Models;
using Bridario.MobileApp.Client.ClientApp.Models;
using Bridario.MobileApp.Client.ClientApp.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.ClientApp.ViewModels;
using Bridario.MobileApp.Client.ClientApp.Views.AuthPages._1_Sign_In;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ExpirationPages;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProviderProfile_Page;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.SubsDTO;
using Bridario.MobileApp.Client.Infrastructure.Cache;
using Bridario.MobileApp.Client.Infrastructure.Cache.Services;
using ProfanityFilter;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.AppToolKit.Services.AppServices
{
    public static class GlobalServices
    {
        /// <summary>
        /// Used as a stack of applied status bar colours: SetStatusBarColor appends each one and
        /// ReturnLastStatusBarColor drops the newest, keeping the first entry as the origin colour
        /// to fall back to.
        /// </summary>
        public static List<StatusBarItem> StatusBarThemes { get; set; } = new List<StatusBarItem>();

        /// <summary>
        /// Chooses the start page from the cached user, pushes it, trims the navigation stack
        /// beneath it, then lets InitPreviewCalledProvidersAsync add the recent providers page
        /// above it.
        /// </summary>
        public static async Task InitNavigationAsync()
        {
            try
            {
                // When GetUserAsync yields null, the user.Type read below throws and the catch
                // routes the app to the user HomePage instead.
                User user = await UserServices.GetUserAsync(false);
                TrackServices.TrackEvent($"==> User is null: {user == null} ", "GlobalServices", "InitNavigationAsync");
                await Task.Delay(100);
                if (user.Type == UserType.User)
                {
                    TrackServices.TrackEvent($"Navigating to USER Home Page...", "GlobalServices", "InitNavigationAsync");
                    await Application.Current.MainPage.Navigation.PushAsync(new HomePage());
                    // The name passed in marks the page to keep; RemoveAllPreviousNavigationStack
                    // also keeps home and PreviewsProvidersPage entries and removes the rest.
                    NavigationServices.RemoveAllPreviousNavigationStack("HomePage");
                }
                else
                {
                    TrackServices.TrackEvent($"Navigating to PROVIDER Home Page...", "GlobalServices", "InitNavigationAsync");

                    // Providers land on the expired page when on trial with no coins left, or when
                    // the subscription has expired whatever the coins: Trial with 0 coins goes to
                    // TrialVersionExpired_Page, Trial with 3 coins to ProviderHomePage, Expired
                    // with 10 coins to TrialVersionExpired_Page.
                    if ((user.Wallet.TotalCoins <= 0 && user.SubscriptionStatus.Status == SubscriptionStatus.Trial) || user.SubscriptionStatus.Status == SubscriptionStatus.Expired)
                    {
                        await Application.Current.MainPage.Navigation.PushAsync(new TrialVersionExpired_Page());
                        NavigationServices.RemoveAllPreviousNavigationStack("TrialVersionExpired_Page");
                    }
                    else
                    {
                        await Application.Current.MainPage.Navigation.PushAsync(new ProviderHomePage());
                        NavigationServices.RemoveAllPreviousNavigationStack("ProviderHomePage");
                    }
                }

                // Runs after the home page is in place so that the recent providers page, if there
                // is one, is pushed on top of it.
                await InitPreviewCalledProvidersAsync();
            }
            catch (Exception ex)
            {
                // Any failure, including a missing user or a navigation error, falls back to the
                // user HomePage; the stack is not trimmed on this path.
                TrackServices.TrackEvent("Detecting Exception!\n=>Redirecting to User Home Page...", "GlobalServices", "InitNavigationAsync");
                await Application.Current.MainPage.Navigation.PushAsync(new HomePage());
                TrackServices.TrackException(ex, "GlobalServices", "InitNavigationAsync");

            }
        }

        /// <summary>
        /// Returns the device's current address tagged as Current and Home, or null when the maker
        /// is HUAWEI, no location comes back within the 5 second timeout, or an error is caught;
        /// each error path shows a toast, asks for access or records the exception.
        /// </summary>
        public static async Task<Address> GetCurrentAddressAsnyc(bool getAccessToReGetAddress = true)
        {
            //Note: 
            //Geocoding will not be available on a HUAWEI device, unless you install HUAWEI Mobile Service. 
            //On some phones, like One Plus or Xiaomi, google services can be deleted.
            if (!DeviceInfo.Manufacturer.Equals("HUAWEI", StringComparison.Ordinal))
            {
                try
                {
                    var location = await Geolocation.GetLocationAsync(new GeolocationRequest()
                    {
                        DesiredAccuracy = GeolocationAccuracy.Medium,
                        Timeout = TimeSpan.FromSeconds(5)
                    });

                    // FirstOrDefault may give null when no placemark is found; ToAddress then
                    // returns an address at 0,0 with no place names.
                    if (location != null)
                        return (await Geocoding.GetPlacemarksAsync(location.Latitude, location.Longitude))
                           .FirstOrDefault()
                           .ToAddress(
                               status: AddressStatus.Current,
                               type: AddressType.Home);
                }
                catch (PermissionException e)
                {
                    // The user refused location permission; only a warning toast is shown and null
                    // is returned.
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["location_permission"], InfoType.Warrning);
                }
                catch (FeatureNotEnabledException e)
                {
                    // Location services are off: on Android the platform service opens the GPS
                    // setting, and every platform gets a warning toast.
                    if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.Android)
                        DependencyService.Get<IDeviceSettingManager>().OpenGPS(); //NOTE: load gps automatically.
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["turn_on_GPS"], InfoType.Warrning);
                }
                catch (Exception ex)
                {

                    try
                    {
                        // A permission failure that arrives as a general exception is recognised
                        // by its message text; with getAccessToReGetAddress true, Android asks for
                        // location permission again, while any other exception, or the same one
                        // with the flag false, is only tracked.
                        if (ex.Message.Contains("LocationWhenInUse permission") && getAccessToReGetAddress)
                        {
                            if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.Android)
                                DependencyService.Get<IDeviceSettingManager>().RequestLocationPermission();
                        }
                        else
                            TrackServices.TrackException(ex, "GlobalServices", "GetCurrentAddressAsnyc");

                    }
                    catch (Exception e)
                    {
                        // Errors raised while handling the first exception, such as a missing
                        // platform service, end in an error toast and are tracked separately.
                        await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                        TrackServices.TrackException(e, "GlobalServices", "GetCurrentAddressAsnyc -> inner exception");
                    }
                }
            }

            // Reached by every path that did not return an address.
            return null;
        }

        /// <summary>
        /// Starts the slow-connection check without waiting for it, then answers from the current
        /// NetworkAccess alone; only full internet access counts as open, and with showAlert false
        /// a closed network returns false silently.
        /// </summary>
        public static async Task<bool> IsNetworkAccessOpen(bool showAlert = true)
        {
            CheckInternetStability(); // Fast Internet Detection ==> App wait a little bit

            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                return true;

            if (showAlert)
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["please_open_ur_internet"], InfoType.Error);
            return false;
        }

        /// <summary>
        /// Declared async void so callers cannot await it, which is why it catches its own
        /// exceptions. The speed test runs only on Android through the INetworkServices platform
        /// service, and a slow result only shows a warning.
        /// </summary>
        private static async void CheckInternetStability()
        {
            try
            {
                if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.Android && !DependencyService.Get<INetworkServices>().IsNetworkConnectionFast())
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["detected_slow_internet_may_take_while"], InfoType.Warrning);
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, "GlobalServices", "CheckInternetStability");

            }
        }

        /// <summary>
        /// Applies the colour through the platform style manager and records it, so every call here
        /// adds one level that ReturnLastStatusBarColor can later undo.
        /// </summary>
        public static void SetStatusBarColor(string color, bool isDarkTheme)
        {
            if (isDarkTheme)
                DependencyService.Get<IStatusBarStyleManager>().SetDarkTheme(color);
            else
                DependencyService.Get<IStatusBarStyleManager>().SetLightTheme(color);

            StatusBarThemes.Add(new StatusBarItem(color, isDarkTheme));
        }

        public static void SetStatusBarThemeColor(string color, bool isDarkTheme)
        {
            // The key must name a Color resource in the application dictionary; a missing key
            // leaves x null and the cast throws. The colour is turned into hex before
            // SetStatusBarColor, which records it like any other.
            Application.Current.Resources.TryGetValue(color, out object x);
            Xamarin.Forms.Color themeColor = (Xamarin.Forms.Color)x;

            SetStatusBarColor(themeColor.ToHex(), isDarkTheme);
        }

        public static void ReturnLastStatusBarColor()
        {
            // With entries [A, B, C] the newest C is removed and B is reapplied; with only [A] the
            // origin A is reapplied and kept, so repeated calls never remove the last entry.
            StatusBarItem item = new StatusBarItem();

            //Not to remove the origin statusBarCOlor
            if (StatusBarThemes.Count > 1)
            {
                StatusBarThemes.Remove(StatusBarThemes.LastOrDefault());
                item = StatusBarThemes.LastOrDefault();
            }
            else
                item = StatusBarThemes.LastOrDefault();


            // An entry with an empty colour string is skipped and the bar keeps its current look.
            if (item.StatusBarColor != string.Empty)
            {
                if (item.IsDarkTheme)
                    DependencyService.Get<IStatusBarStyleManager>().SetDarkTheme(item.StatusBarColor);
                else
                    DependencyService.Get<IStatusBarStyleManager>().SetLightTheme(item.StatusBarColor);
            }
        }

        /// <summary>
        /// Shows a confirm popup inviting a guest to sign up; cancel just closes it, while confirm
        /// closes it, opens Sign_In_Page and trims the stack so only the sign-in page and any home
        /// or recent providers pages remain.
        /// </summary>
        public static async Task GetSignupAlertAsync()
        {
            try
            {
                await Application.Current.MainPage.Navigation.PushPopupAsync(new PopupView(new ConfirmView(
                                                              title: BaseViewModel.LangResourcesRef["SignUp"],
                                                              description: BaseViewModel.LangResourcesRef["you_want_feature_signup"],
                                                              confirmTextButton: BaseViewModel.LangResourcesRef["SignUp"],
                                                              cancelAction: async () =>
                                                              {
                                                                  try
                                                                  {
                                                                      await Application.Current.MainPage.Navigation.PopPopupAsync();
                                                                  }
                                                                  catch (Exception ex)
                                                                  {
                                                                      TrackServices.TrackException(ex, "GlobalServices", "ConfirmView --> Cancel Action");
                                                                  }
                                                              },
                                                              confirmMethod: async () =>
                                                              {
                                                                  try
                                                                  {
                                                                      Application.Current.MainPage.Navigation.PopPopupAsync();
                                                                      await Application.Current.MainPage.Navigation.PushAsync(new Sign_In_Page());
                                                                      NavigationServices.RemoveAllPreviousNavigationStack("Sign_In_Page");
                                                                  }
                                                                  catch (Exception ex)
                                                                  {
                                                                      TrackServices.TrackException(ex, "GlobalServices", "ConfirmView --> Confirm Action");
                                                                  }
                                                              }
                                                          )), true);
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, "GlobalServices", "GetSignupAlertAsync");
            }
        }

        /// <summary>
        /// Looks up a colour resource by key; the key must exist and hold a Color or the cast
        /// throws.
        /// </summary>
        public static Color DynamicColor(string key)
        {
            Application.Current.Resources.TryGetValue(key, out object x);
            return (Color)x;
        }

        /// <summary>
        /// A new filter is built and the extra word list added on each call, then the matched words
        /// in the text are censored and the result returned.
        /// </summary>
        public static string FilterCurseWords(string description)
        {
            ProfanityFilter.ProfanityFilter filter = new ProfanityFilter.ProfanityFilter();
            filter.AddProfanity(Utils.Profanity.TunisianProfanityList._wordList);
            return filter.CensorString(description);
        }
        /// <summary>
        /// Pushes PreviewsProvidersPage only when the user has at least one recently called
        /// provider; a null or empty list leaves navigation unchanged.
        /// </summary>
        public static async Task InitPreviewCalledProvidersAsync()
        {
            try
            {
                List<ProviderRecentCalledItem> list = await UserServices.GetPreviewsCalledProviderAsync();

                if (list != null && list.Count > 0)
                    await Application.Current.MainPage.Navigation.PushAsync(new PreviewsProvidersPage());
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, "GlobalServices", "InitPreviewCalledProvidersAsync");

            }
        }

        /// <summary>
        /// Fire-and-forget start-up work: every install subscribes to the AllInstalled topic, and a
        /// user with a non-empty Id also joins AllUsers and a topic for its own Id. The update
        /// popup is then offered before the review check starts without being awaited. A null user
        /// throws at the Id read, which is tracked and skips the update and review steps.
        /// </summary>
        public static async void InitDependencies()
        {
            try
            {
                FirebaseServices.Subscribe(FirebaseNotifListenType.AllInstalled);
                User user = await UserServices.GetUserAsync(false);

                if(user.Id != Guid.Empty)
                {
                    FirebaseServices.Subscribe(FirebaseNotifListenType.AllUsers);
                    if (user.Id != Guid.Empty)
                        FirebaseServices.Subscribe(FirebaseNotifListenType.userId_, user.Id);
                }

                await AppUpdateServices.ShowUpdatePopUpAsync();

                InitRateStores();
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, "GlobalServices", "InitDependencies");
            }
        }

        /// <summary>
        /// Counts launches in the cache up to five, then prompts for a store review once and
        /// afterwards at most once every 30 days.
        /// </summary>
        private static async void InitRateStores()
        {
            try
            {

                object LastReviewed = await CacheServices<object>.GetDataAsync(DataTableName.LastAppReviewPrompt);
                // An absent counter reads as 0. Calls with a stored count below 5 only increment
                // and save it: the first ever call saves 1 and the fifth saves 5, so the first
                // prompt comes on the sixth call.
                var AppLaunches = (await CacheServices<int?>.GetDataAsync(DataTableName.AppLaunches)) ?? 0;
                if (AppLaunches < 5)
                {
                    AppLaunches++;
                    await CacheServices<int>.PostDataAsync(AppLaunches, DataTableName.AppLaunches);
                    return;
                }
                // Once the counter reaches 5 it is no longer incremented, so from then on only the
                // saved prompt date decides; with no date yet the review is requested and the
                // current time is stored.
                if (LastReviewed == null & AppLaunches == 5)
                {
                    await Plugin.StoreReview.CrossStoreReview.Current.RequestReview(false);
                    await CacheServices<DateTime>.PostDataAsync(DateTime.Now, DataTableName.LastAppReviewPrompt);
                    return;
                }
                if(LastReviewed != null)
                {
                    // A prompt saved 31 days ago is repeated and its date replaced, restarting the
                    // wait, while one saved 10 days ago is left alone.
                    if (DateTime.Now.Subtract((DateTime)LastReviewed) > TimeSpan.FromDays(30))
                    {
                        await Plugin.StoreReview.CrossStoreReview.Current.RequestReview(false);
                        await CacheServices<DateTime>.PostDataAsync(DateTime.Now, DataTableName.LastAppReviewPrompt);
                    }
                }
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, "GlobalServices", "InitRateStores");
            }
        }
    }
}

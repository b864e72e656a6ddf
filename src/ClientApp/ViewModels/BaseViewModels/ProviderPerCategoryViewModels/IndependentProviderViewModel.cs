/*
 * Backs the independent-provider tab: other code hands in provider lists through static commands,
 * and the view model shows them in pages. SetProviderList keeps the full list in a static field
 * and shows the first 15 items, and ProviderMoreCommandRef appends 5 more per call. Boosted
 * providers skip binding and are built straight into a page container as horizontal rows of up to
 * five tiles. The constructor assigns every static command, so these point at the most recently
 * built instance and are null before one exists. The default address is loaded in the background
 * at construction, and changing it through a bottom sheet asks ProviderPerCategoryViewModel to
 * reload providers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.AppToolKit.Controls;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views;
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Services.DataServices;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProviderPerCategory_Page.TabbedPages;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.AppDTOs.BannersDTOs;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProviderPerCategoryViewModels
{
    public class IndependentProviderViewModel : BaseViewModel
    {
        #region ============================================ PROPERTIES ============================================

        #region ---------- Static ----------
        /// <summary>
        /// Each constructor call overwrites these statics, so callers always reach the newest
        /// instance, whose bindable properties they then change.
        /// </summary>
        public static Command SetProviderListCommandRef { get; set; }
        public static Command InitBannersCommandRef { get; set; }
        public static Command ClearProviderListCommandRef { get; set; }
        public static Command SetBoostProviderListCommandRef { get; set; }
        public static ServiceCategory CategoryRef { get; set; }
        public static Command ProviderMoreCommandRef { get; set; }
        /// <summary>
        /// The complete list from the last SetProviderList call. ProviderList holds only the prefix
        /// shown so far, and paging reads ahead from here by skipping that prefix's length.
        /// </summary>
        static IEnumerable<ProviderItemResponse> AllProviderList { get; set; }
        #endregion
        #region ---------- Binding ----------
        Address defaultAddress;
        ObservableCollection<ProviderItemResponse> providerList;
        IEnumerable<GetAllBannersResponse> banners;
        Command refreshCommand;
        Command getProviderProfileCommand;
        bool isEmpty;
        bool isBannerVisible;
        bool isBoostProviderVisible;
        bool isProviderMoreRunning;
        Command changeAddressCommand;

        public Address DefaultAddress
        {
            get => defaultAddress;
            set => SetProperty(ref defaultAddress, value);
        }
        public ObservableCollection<ProviderItemResponse> ProviderList
        {
            get => providerList;
            set => SetProperty(ref providerList, value);
        }
        public IEnumerable<GetAllBannersResponse> Banners
        {
            get => banners;
            set => SetProperty(ref banners, value);
        }
        public Command RefreshCommand
        {
            get => refreshCommand;
            set => SetProperty(ref refreshCommand, value);
        }
        public Command GetProviderProfileCommand
        {
            get => getProviderProfileCommand;
            set => SetProperty(ref getProviderProfileCommand, value);
        }
        public bool IsEmpty
        {
            get => isEmpty;
            set => SetProperty(ref isEmpty, value);
        }
        public bool IsBannerVisible
        {
            get => isBannerVisible;
            set => SetProperty(ref isBannerVisible, value);
        }
        public bool IsBoostProviderVisible
        {
            get => isBoostProviderVisible;
            set => SetProperty(ref isBoostProviderVisible, value);
        }
        public bool IsProviderMoreRunning
        {
            get => isProviderMoreRunning;
            set => SetProperty(ref isProviderMoreRunning, value);
        }
        public Command ChangeAddressCommand
        {
            get => changeAddressCommand;
            set => SetProperty(ref changeAddressCommand, value);
        }
        #endregion
        #endregion


        public IndependentProviderViewModel()
        {
            // Starts true so the loading state holds until SetProviderList or an error clears it.
            IsProviderMoreRunning = true;
            SetProviderListCommandRef = new Command<IEnumerable<ProviderItemResponse>>(async (list) =>
            {
                // Android posts the update to the main thread without waiting for it, iOS awaits
                // it in place, and any other platform drops the list.
                switch (Device.RuntimePlatform)
                {
                    case "Android":
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            await SetProviderList(list);
                        });
                        break;
                    case "iOS":
                        await SetProviderList(list);
                        break;
                    default:
                        break;
                }
            });
            // Empties the shown items but keeps AllProviderList, so a later ProviderMoreCommandRef
            // call would page again from its start.
            ClearProviderListCommandRef = new Command(()=> 
            {
                try
                {
                    ProviderList?.Clear();
                }
                catch(Exception ex)
                {
                    TrackServices.TrackException(ex, "IndependentProviderViewModel", "ClearProviderListRef");
                }
            });
            SetBoostProviderListCommandRef = new Command<IEnumerable<BoostProviderItemResponse>>(async(list) =>
            {
                try
                {
                    // The section is shown only for a non-null list with at least one item;
                    // otherwise nothing is built.
                    IsBoostProviderVisible = list != null && list.Count() > 0;
                    if (IsBoostProviderVisible)
                    {
                        int i = 0;
                        var scrollView = new ScrollView();
                        StackLayout stack = null;
                        var isAdded = false;
                        // Items are grouped five per horizontal ScrollView. A row is attached when
                        // its fifth tile is added, and the last, shorter row is attached after the
                        // loop. Example with 12 items: rows of 5 and 5 are attached inside the
                        // loop, then a row of 2 afterwards. With exactly 10, isAdded is still true
                        // after the loop, so no empty row is attached.
                        foreach (var item in list)
                        {
                            isAdded = false;
                            if (i.Equals(0))
                            {
                                stack = new StackLayout() { Orientation = StackOrientation.Horizontal };
                                scrollView = new ScrollView() { Content = stack, Orientation = ScrollOrientation.Horizontal, HorizontalScrollBarVisibility = ScrollBarVisibility.Never };
                            }
                            // GetProviderProfileCommand is assigned later in this constructor, but
                            // it is read only when this command runs, which is after construction,
                            // so tiles get the assigned command.
                            stack.Children.Add(new AppToolKit.Controls.ListView.ListItem.ProviderItem.BoostProviderItem()
                            {
                                ProviderItem = item,
                                Command = GetProviderProfileCommand
                            });
                            i++;
                            if (i == 5)
                            {
                                IndependentProvider_Page.BoostProviderContainerRef.Children.Add(scrollView);
                                i = 0;
                                isAdded = true;
                            }
                        }
                        if (!isAdded)
                            IndependentProvider_Page.BoostProviderContainerRef.Children.Add(scrollView);
                    }
                }
                catch (Exception ex)
                {
                    // A failure while building boosted rows also marks the provider list as empty
                    // and stops its loading state.
                    IsProviderMoreRunning = false;
                    IsEmpty = true;
                    TrackServices.TrackException(ex, "IndependentProviderViewModel", "SetProviderListRef");
                }
            });
            ProviderMoreCommandRef = new Command(async() =>
            {
                try
                {
                    // Paging happens only while fewer items are shown than exist. Example: with 23
                    // providers and 15 shown, one call adds items 16–20, the next adds 21–23, and
                    // later calls do nothing.
                    if(ProviderList.Count() < AllProviderList.Count())
                    {
                        IsProviderMoreRunning = true;
                        await Task.Delay(100);
                        // Skip uses the current shown count, so each call continues where the last
                        // one stopped.
                        var nextProviders = AllProviderList.Skip(ProviderList.Count()).Take(5);
                        foreach (var item in nextProviders)
                        {
                            ProviderList.Add(item);
                        }
                        IsProviderMoreRunning = false;
                    }
                }
                catch (Exception ex)
                {
                    IsProviderMoreRunning = false;
                    TrackServices.TrackException(ex, "IndependentProviderViewModel", "ProviderMoreCommandRef");
                }
            });
            // Only toggles the busy and refresh flags around a 100 ms pause; no data is reloaded
            // here.
            RefreshCommand = new Command(async () => 
            {
                try
                {
                    IsBusy = true;
                    IsRefreshing = true;
                    await Task.Delay(100);
                    IsRefreshing = false;
                    IsBusy = false;
                }
                catch (Exception ex)
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                    TrackServices.TrackException(ex, "IndependentProviderViewModel", "RefreshCommand");
                    IsBusy = false;
                    IsRefreshing = false;
                }
            });
            GetProviderProfileCommand = new Command<ProviderItem>(async (providerItem) =>
            {
                try
                {
                    // The IsBusy check drops taps that arrive while a previous profile navigation
                    // is still running.
                    if(providerItem != null && !IsBusy)
                    {
                        IsBusy = true;
                        IsRunning = true;
                        // Uses the static CategoryRef set elsewhere; the tracking line after the
                        // navigation reads its Name and Id.
                        await ProviderServices.GoToProviderProfileAsync(providerItem.Id, CategoryRef);
                        IsRunning = false;
                        IsBusy = false;
                        TrackServices.TrackEvent($"Getting provider profile, id: {providerItem.Id}, from category \"{CategoryRef.Name}\" and id {CategoryRef.Id} ", "IndependentProviderViewModel", "GetProviderProfileCommand");
                    }
                }
                catch (Exception ex)
                {
                    IsBusy = false;
                    TrackServices.TrackException(ex, "IndependentProviderViewModel", "GetProviderProfileCommand");
                }
            }); 
            ChangeAddressCommand = new Command<BottomSheet>(async(sheet)=> 
            {
                try
                {
                    // Temporary accounts get a sign-up prompt instead of the address sheet.
                    if (!AppConfigCurrentUser.IsTempAccount)
                    {
                        // The callback passed to ChangeAddressView runs once the address is
                        // changed inside the sheet. It re-reads the user so the page shows the
                        // updated address.
                        await sheet.OpenSheetAsync(Dimensions.BOTTOM_SHEET_SIZE_DEFAULT, new ChangeAddressView(IndependentProvider_Page.ScreenLoaderRef, async () =>
                        {
                            try
                            {
                                var user = await UserServices.GetUserAsync();
                                // Prefers the address whose status is Current and otherwise takes
                                // the first address.
                                var adds = user.Addresses != null ? user.Addresses.FirstOrDefault(a => a.Status == AddressStatus.Current) != null ?
                                user.Addresses.FirstOrDefault(a => a.Status == AddressStatus.Current) : user.Addresses.FirstOrDefault() : user.Addresses.FirstOrDefault();
                                DefaultAddress = adds;
                                await sheet.CloseSheetAsync(true);
                                // The loading state is raised before providers are requested again
                                // for the last selected category, since the new address can change
                                // the results.
                                IsProviderMoreRunning = true;
                                ProviderPerCategoryViewModel.GetProvidersCommandRef.Execute(ProviderPerCategoryViewModel.LastSelectedCategory);
                                TrackServices.TrackEvent("Changing Current Address", "IndependentProviderViewModel", "ChangeAddressCommand -> new ChangeAddressView Action");
                            }
                            catch (Exception ex)
                            {
                                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                                TrackServices.TrackException(ex, "IndependentProviderViewModel", "ChangeAddressCommand -> new ChangeAddressView Action");
                            }
                        })); ;
                    }
                    else
                    {
                        await GlobalServices.GetSignupAlertAsync();
                    }

                }
                catch (Exception ex)
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                    TrackServices.TrackException(ex, "IndependentProviderViewModel", "ChangeAddressCommand");
                }
            });
            // Banners are fetched only when the general setting enables them; this command never
            // sets IsBannerVisible back to false.
            InitBannersCommandRef = new Command<int>(async (catId) => 
            {
                try
                {
                    if(await GeneralSettingsServices.IsBannersEnabledAsync())
                    {
                        IsBannerVisible = true;
                        Banners = await BannersServices.GetAllBannersAsync(catId);
                    }
                }
                catch (Exception ex)
                {
                    TrackServices.TrackException(ex, "IndependentProviderViewModel", "InitBannersCommandRef");
                }
            });
            // Init is async void, so the constructor returns before the address is loaded, and
            // Init's own catch handles its failures.
            Init();
        }
        private async void Init()
        {
            try
            {
                var user = await UserServices.GetUserAsync();
                // For a temporary account whose fetched user has no addresses, falls back to the
                // locally held current user's first address.
                if(user.Addresses == null && AppConfigCurrentUser.IsTempAccount)
                {
                    DefaultAddress = AppConfigCurrentUser.CurrentUser.Addresses.FirstOrDefault();
                }
                // Same rule as the address change: the Current-status address if there is one,
                // else the first.
                var add = user.Addresses.FirstOrDefault(a => a.Status == AddressStatus.Current);
                DefaultAddress = add == null ? user.Addresses.FirstOrDefault(): add;
            }
            catch(Exception ex)
            {
                TrackServices.TrackException(ex, "IndependentProviderViewModel", "Init");
            }
        }
        /// <summary>
        /// Replaces the whole paging state. Example: a 40-item list sets IsEmpty false and shows
        /// items 1–15, and paging then grows the list to 20, 25 and so on. A null list only sets
        /// IsEmpty, leaving ProviderList as it was.
        /// </summary>
        public async Task SetProviderList(IEnumerable<ProviderItemResponse> list)
        {
            try
            {
                IsProviderMoreRunning = true;
                AllProviderList = list;
                if (AllProviderList != null)
                {
                    IsEmpty = !AllProviderList.Any();
                    // Builds a new collection instead of refilling the old one, so the binding
                    // gets one property-change notice rather than one per item.
                    ProviderList = new ObservableCollection<ProviderItemResponse>(AllProviderList.Take(15));
                }
                else
                {
                    IsEmpty = true;
                }
                IsProviderMoreRunning = false;
            }
            catch (Exception ex)
            {
                IsProviderMoreRunning = false;
                IsEmpty = true;
                TrackServices.TrackException(ex, "IndependentProviderViewModel", "SetProviderList");
            }
        }
    }
}

/*
 * Runs a provider search for a keyword and shows the results a page at a time.
 * FindProvidersCommandRef passes the keyword to FindProvidersAsync, which runs on the main thread.
 * It loads the user's address on the first search and fetches every match into AllProviderList,
 * then copies the first 15 into the bound ProviderList. ProviderMoreCommandRef later appends the
 * next 5 from AllProviderList. RefreshCommand repeats the last keyword. Opening a profile from the
 * list is blocked for temporary accounts, which get a signup prompt instead.
 */
using FFImageLoading.Work;
using Bridario.MobileApp.Client.AppToolKit.Enums;
using AppServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using DataServices = Bridario.MobileApp.Client.AppToolKit.Services.DataServices;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
using Bridario.MobileApp.Client.ClientApp.Configs;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.Search_ViewModels
{
    public class SearchProvider_ViewModel : BaseViewModel
    {
        #region Parameters
        private ObservableCollection<ProviderItemResponse> providerList;
        public ObservableCollection<ProviderItemResponse> ProviderList
        {
            get { return providerList; }
            set { SetProperty(ref providerList, value); }
        }

        private Command refreshCommand;
        public Command RefreshCommand
        {
            get { return refreshCommand; }
            set { SetProperty(ref refreshCommand, value); }
        }

        /// ProviderMore Loading
        private bool isProviderMoreRunning;

        public bool IsProviderMoreRunning
        {
            get { return isProviderMoreRunning; }
            set { SetProperty(ref isProviderMoreRunning, value); }
        }


        private bool isEmpty;

        public bool IsEmpty
        {
            get { return isEmpty; }
            set { SetProperty(ref isEmpty, value); }
        }


        private Command getProviderProfileCommand;
        public Command GetProviderProfileCommand
        {
            get { return getProviderProfileCommand; }
            set { SetProperty(ref getProviderProfileCommand, value); }
        }

        /// <summary>
        /// These are static, so each new instance replaces them, and callers in other view models
        /// always reach the commands of the most recently built instance.
        /// </summary>
        public static Command FindProvidersCommandRef { get; set; }
        public static Command ProviderMoreCommandRef { get; set; }

        /// Others
        private List<ProviderItemResponse> AllProviderList { get; set; }
        /// <summary>
        /// Per page, so the duplicate-keyword check in FindProvidersAsync does not leave a new
        /// search page empty.
        /// </summary>
        private string LastSearchKeyword { get; set; }
        /// <summary>
        /// Filled on the first search only, then reused by every later search of this instance, so
        /// address changes are not picked up until a new instance is built.
        /// </summary>
        private Address Address { get; set; }
        #endregion

        #region Constructor
        public SearchProvider_ViewModel()
        {
            ProviderList = new ObservableCollection<ProviderItemResponse>();
            AllProviderList = new List<ProviderItemResponse>();

            RefreshCommand = new Command(async () =>
            {
                try
                {
                    IsRefreshing = true;
                    // Execute does not await the search, so IsRefreshing is reset right away. The
                    // search sets it again itself, which runs this command again through the
                    // RefreshView: only a pull with no search under way asks again. The last
                    // keyword is forgotten first, so the duplicate check in FindProvidersAsync
                    // lets the same keyword run again.
                    if (!IsProviderMoreRunning)
                    {
                        var keyword = LastSearchKeyword;
                        LastSearchKeyword = null;
                        FindProvidersCommandRef.Execute(keyword);
                    }
                    IsRefreshing = false;
                }
                catch (Exception ex)
                {
                    await AppServices.ToastServices.DisplayToastAsync(AppServices.LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                    AppServices.TrackServices.TrackException(ex, "SearchProvider_ViewModel", "RefreshCommand");
                    IsBusy = false;
                    IsRefreshing = false;
                }

            });

            GetProviderProfileCommand = new Command<ProviderItemResponse>(async (ProviderItemResponse providerItem) =>
            {
                try
                {
                    // IsBusy stays true while a profile opens, so a second tap during that time is
                    // ignored. A null item is ignored too.
                    if (!IsBusy && providerItem != null)
                    {
                        if (!AppConfigCurrentUser.IsTempAccount)
                        {
                            IsBusy = true;
                            IsRunning = true;

                            await DataServices.ProviderServices.GoToProviderProfileAsync(providerItem.Id, null);

                            // Once the profile page has opened, the flags stay set for another 100
                            // ms before a new tap is accepted.
                            await Task.Delay(100);
                            IsRunning = false;
                            IsBusy = false;
                        }
                        else
                        {
                            // Temporary accounts cannot open profiles; they only see the signup
                            // alert, and no busy flags are set.
                            await AppServices.GlobalServices.GetSignupAlertAsync();
                        }
                    }
                }
                catch (Exception ex)
                {
                    IsBusy = false;
                    IsRunning = false;
                    await AppServices.ToastServices.DisplayToastAsync(AppServices.LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                    AppServices.TrackServices.TrackException(ex, "SearchProvider_ViewModel", "GetProviderProfileCommand");
                }
            });

            ProviderMoreCommandRef = new Command(async () =>
            {
                try
                {
                    IsProviderMoreRunning = true;

                    await Task.Delay(500);

                    // Continues from what is already shown. With 23 matches and 15 shown, one call
                    // adds matches 16 to 20, the next adds 21 to 23, and any further call adds
                    // nothing.
                    foreach (var item in AllProviderList.Skip(ProviderList.Count).Take(5))
                    {
                        ProviderList.Add(item);
                    }

                    IsProviderMoreRunning = false;
                }
                catch (Exception ex)
                {
                    IsProviderMoreRunning = false;
                    AppServices.TrackServices.TrackException(ex, "SearchProvider_ViewModel", "ProviderMoreCommandRef");
                }
            });

            FindProvidersCommandRef = new Command<string>((keyword) =>
            {
                try
                {
                    // FindProvidersAsync is async void, so this call returns at once; its failures
                    // are handled by its own catch, not this one.
                    FindProvidersAsync(keyword);
                }
                catch (Exception ex)
                {
                    AppServices.TrackServices.TrackException(ex, "SearchProvider_ViewModel", "FindProvidersCommandRef");
                }
            });
        }       
        #endregion

        private async void FindProvidersAsync(string keyword)
        {
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                try
                {
                    // Repeating the keyword of the last search does nothing, and the current
                    // results stay on screen. Before any search, LastSearchKeyword is null, so a
                    // null keyword is ignored as well.
                    if (keyword == LastSearchKeyword)
                        return;

                    IsProviderMoreRunning = true;
                    IsRefreshing = true;
                    IsEmpty = false;

                    // Both lists are emptied before the lookup, so the page shows no stale results
                    // while the new search runs.
                    ProviderList.Clear();
                    AllProviderList?.Clear();
                    // The keyword is recorded before the lookup; a failed lookup forgets it again,
                    // so the same keyword can be retried.
                    LastSearchKeyword = keyword;

                    if (Address == null)
                    {
                        var userAddress = await UserServices.GetUserAddressAsync();
                        Address = userAddress;
                    }
                    if (Address != null)
                    {
                        var items = await ProviderFindServices.FindProvidersByKeywordAsync(keyword, Address.Longitude, Address.Latitude);
                        AllProviderList = items;

                        if (AllProviderList != null)
                        {
                            // Only the first page of 15 is shown. For example, 40 matches show 15,
                            // and the rest arrive through ProviderMoreCommandRef. IsEmpty is set
                            // true only when the service returns an empty list.
                            foreach (var item in AllProviderList.Take(15))
                            {
                                ProviderList.Add(item);
                            }
                            IsEmpty = AllProviderList.Count == 0;
                        }
                        else
                        {
                            LastSearchKeyword = null;
                        }
                    }
                    else
                    {
                        // Without an address, no search can run, so the search page is closed and
                        // the user is asked to set an address.
                        await Application.Current.MainPage.Navigation.PopAsync(true);
                        await AppServices.ToastServices.DisplayToastAsync(Resources["problem_in_ur_add_please_set_ur_add"], InfoType.Warrning);
                    }

                    IsProviderMoreRunning = false;
                    IsRefreshing = false;
                }
                catch (Exception ex)
                {
                    // The keyword is forgotten so that the same search can be retried, and the
                    // loading flags are cleared so the page does not keep spinning.
                    LastSearchKeyword = null;
                    IsProviderMoreRunning = false;
                    IsRefreshing = false;
                    AppServices.TrackServices.TrackException(ex, "SearchProvider_ViewModel", "FindProvidersAsync");
                }
            });
        }
    }
}

/*
 * Loads the current user's favourite providers into a bindable list, with an empty flag, loading
 * indicators, and commands to refresh, remove a favourite or open a provider's profile. Loading
 * starts in the constructor through InitPage and runs in InitFavouriteProviderList, which caches
 * the user, fetches the list and, when the list comes back empty, waits three seconds and retries
 * once with a forced refresh. Two static command references are overwritten by every new instance,
 * so outside code that executes them reloads whichever instance was created last. The remove and
 * profile commands share the inherited IsBusy guard; failures are tracked, and the remove and load
 * paths also show a toast.
 */
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Services.DataServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.Core.AggregateModels.ActivityAggregateModels;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.FavoritePage_ViewModel
{
    public class FavoritePage_ViewModel : BaseViewModel
    {
        /// <summary>
        /// Fetched lazily on the first load and reused afterwards; while it is still null, each
        /// later load asks GetUserAsync again.
        /// </summary>
        private User User { get; set; } = null;

        ObservableCollection<GetFavouriteProvidersByUserIdResponse> farouriteProviderList;
        bool isEmpty;
        /// <summary>
        /// True while a non-forced load runs; forced loads use the inherited IsRefreshing instead.
        /// </summary>
        bool isProvideMoreRunning;
        Command refreshCommand;
        Command removeFavouriteProviderCommand;
        Command getProviderProfileCommand;
        /// <summary>
        /// Static, so they can be executed without a reference to this instance; each constructor
        /// replaces both.
        /// </summary>
        public static Command StartRefreshingNotifCommandRef { get; set; } = null;
        public static Command RefreshCommandRef { get; set; } = null;

        public FavoritePage_ViewModel()
        {
            // InitPage is async void, so the constructor carries on without waiting for the first
            // load to finish.
            InitPage();
            // RefreshCommand always forces a refresh and so drives IsRefreshing; RefreshCommandRef
            // does a plain load that drives IsProvideMoreRunning.
            RefreshCommand = new Command(async () => { await InitFavouriteProviderList(true); });
            RefreshCommandRef = new Command(async () => { await InitFavouriteProviderList(false); });
            // Built as Command<bool> but stored in a Command property; the execute parameter
            // chooses between a forced and a plain load.
            StartRefreshingNotifCommandRef = new Command<bool>(async (bool forceRefresh) => { await InitFavouriteProviderList(forceRefresh); });


            // Deletes one favourite on the server and, on success, removes it from the visible
            // list.
            RemoveFavouriteProviderCommand = new Command<GetFavouriteProvidersByUserIdResponse>(async (GetFavouriteProvidersByUserIdResponse provider) =>
            {
                try
                {
                    // A tap while another operation runs is dropped without feedback.
                    if (IsBusy is false)
                    {
                        IsBusy = true;
                        if (provider != null)
                        {
                            IsRunning = true;

                            // Sends the current user's Id and the tapped item's ProviderId; any
                            // non-null result counts as success.
                            var result = await UserServices.DeleteFavouriteProviderAsync((await UserServices.GetUserAsync()).Id, provider.ProviderId);


                            if (result != null)
                            {
                                // Removes the same object instance from the bound collection, so
                                // the row disappears without reloading the list.
                                FarouriteProviderList.Remove(provider);

                                // Switches to the empty state when the last favourite goes, e.g.
                                // one item left, removed, Count 0, IsEmpty true.
                                if (FarouriteProviderList.Count == 0)
                                {
                                    IsEmpty = true;
                                }

                                // Flags are cleared before the toast is awaited, so the page
                                // responds again while the toast shows.
                                IsRunning = false; IsBusy = false;
                                await ToastServices.DisplayToastAsync(Resources["provider_unfavourised_successfully"], InfoType.Sucess);
                            }
                            else
                            {
                                IsRunning = false; IsBusy = false;
                                await ToastServices.DisplayToastAsync(Resources["problem_unfavourising_provider"], InfoType.Error);
                            }

                        }
                        else
                        {
                            IsRunning = false; IsBusy = false;
                            await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Clears both flags so a failed removal does not leave the page locked.
                    IsRunning = false; IsBusy = false;

                    TrackServices.TrackException(ex, "FavoritePage_ViewModel", "RemoveFavouriteProviderCommand");
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                }

            });


            GetProviderProfileCommand = new Command<GetFavouriteProvidersByUserIdResponse>(async (GetFavouriteProvidersByUserIdResponse providerItem) =>
            {
                try
                {
                    // Null items and taps while busy are ignored, with no toast in either case.
                    if (providerItem != null && IsBusy is false)
                    {
                        IsRunning = true;
                        IsBusy = true;

                        // ProviderServices handles navigation to the profile; the flags are
                        // cleared only after that call returns.
                        await ProviderServices.GoToProviderProfileAsync(providerItem.ProviderId);

                        IsBusy = false;
                        IsRunning = false;
                    }

                }
                catch (Exception ex)
                {
                    IsRunning = false;
                    IsBusy = false;
                    TrackServices.TrackException(ex, "IndependentProviderViewModel", "GetProviderProfileCommand");
                }
            });
        }



        /// <summary>
        /// Replaced by a new collection on each successful load; removal edits it in place.
        /// </summary>
        public ObservableCollection<GetFavouriteProvidersByUserIdResponse> FarouriteProviderList
        {
            get => farouriteProviderList;
            set
            {
                SetProperty(ref farouriteProviderList, value);
            }
        }

        /// <summary>
        /// Set by loads and by removing the last item; drives the empty-state view.
        /// </summary>
        public bool IsEmpty
        {
            get => isEmpty;
            set
            {
                SetProperty(ref isEmpty, value);
            }
        }
        public bool IsProvideMoreRunning
        {
            get => isProvideMoreRunning;
            set
            {
                SetProperty(ref isProvideMoreRunning, value);
            }
        }

        public Command RefreshCommand
        {
            get => refreshCommand;
            set
            {
                SetProperty(ref refreshCommand, value);
            }
        }

        public Command RemoveFavouriteProviderCommand
        {
            get => removeFavouriteProviderCommand;
            set
            {
                SetProperty(ref removeFavouriteProviderCommand, value);
            }
        }

        public Command GetProviderProfileCommand
        {
            get => getProviderProfileCommand;
            set
            {
                SetProperty(ref getProviderProfileCommand, value);
            }
        }

        /// <summary>
        /// Methods for FavoritePage_ViewModel Private Use
        /// </summary>
        private async void InitPage()
        {
            // InitPage is async void, so any exception must be caught here because no caller can
            // observe it.
            try
            {
                // Plain first load: uses IsProvideMoreRunning and may retry once after three
                // seconds if nothing comes back.
                await InitFavouriteProviderList(false);
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, "FavoritePage_ViewModel", "InitPage");
            }
        }

        /// <summary>
        /// isForceRefresh picks the indicator and is passed on to GetFavouriteProvidersAsync;
        /// endInitingList marks the retry call, so an empty result is accepted there instead of
        /// retried again.
        /// </summary>
        private async Task InitFavouriteProviderList(bool isForceRefresh, bool endInitingList = false)
        {
            try
            {
                if (isForceRefresh == true)
                {
                    IsRefreshing = true;
                }
                else
                {
                    IsProvideMoreRunning = true;
                }

                if (User is null)
                    User = await UserServices.GetUserAsync();

                if (User != null)
                {
                    var result = await UserServices.GetFavouriteProvidersAsync(User.Id, isForceRefresh);


                    // Any non-empty result replaces the collection with a new one built from it.
                    if (result != null && result.Count > 0)
                    {
                        this.IsEmpty = false;
                        this.FarouriteProviderList = new ObservableCollection<GetFavouriteProvidersByUserIdResponse>(result);

                    }
                    else if (endInitingList == false)
                    {
                        // Empty first result: wait three seconds, then reload once with
                        // isForceRefresh and endInitingList both true. Trace: InitPage calls
                        // (false, false), gets nothing, waits, calls (true, true); if that is
                        // empty too, the list is cleared and IsEmpty set. The outer
                        // IsProvideMoreRunning stays on through the whole wait and retry.
                        await Task.Delay(3000);
                        await InitFavouriteProviderList(true, true);
                    }
                    else
                    {
                        // FarouriteProviderList is null until a first successful load, hence the
                        // check before clearing.
                        if (this.FarouriteProviderList is not null)
                            this.FarouriteProviderList.Clear();

                        this.IsEmpty = true;
                    }
                }
                else
                {
                    // GetUserAsync gave no user, so nothing is fetched and only a toast is shown.
                    await ToastServices.DisplayToastAsync(Resources["sorry_something_wrong_refresh"], InfoType.Error);
                }

                // Each call clears only the indicator it set; in a retry the inner call clears
                // IsRefreshing, then the outer call clears IsProvideMoreRunning.
                if (isForceRefresh == true)
                {
                    IsRefreshing = false;
                }
                else
                {
                    IsProvideMoreRunning = false;
                }

            }
            catch (Exception ex)
            {

                // On failure both the refresh indicator and the loading indicator are cleared.
                if (isForceRefresh == true)
                    IsRefreshing = false;
                IsProvideMoreRunning = false;
                // Any failure shows the empty state, but the existing collection is not cleared.
                this.IsEmpty = true;

                TrackServices.TrackException(ex, "FavoritePage_ViewModel", "InitFavouriteProviderList");
                await ToastServices.DisplayToastAsync(Resources["problem_getting_FavouriteProviders"], InfoType.Error);
            }
        }
    }

}

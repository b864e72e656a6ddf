/*
 * Manages the current user's paged list of client demands. The constructor calls Init for page 1.
 * Init fetches that page from ClientDemandServices, adds one ClientDemandItem per demand to the
 * page's static AnnounceStack, and sets the empty state and the button row height. The static
 * ProviderMoreCommandRef loads the next page while HasNextPage is true. RefreshCommand clears the
 * stack and starts again from page 1. IsAnnounceEnableCommand is given to every item; it sends the
 * item's visibility switch to the server and flips the switch back when the server returns false.
 * Init and the load-more command share IsProviderMoreRunning, so only one load-more runs at a
 * time.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls.ListView.ListItem.AnnonceItem;
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.DTOs.ClientDemandDTO;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
using Bridario.MobileApp.Client.Shared.Models;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.MyAnnouncesViews;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels.MyAnnouncesViewModels
{
    public class MyClientDemands_ViewModel : BaseViewModel
    {

        #region Props

        /// <summary>
        /// Static, and each new instance of this view model replaces it, so it always runs the
        /// load-more logic of the most recently constructed instance.
        /// </summary>
        public static Command ProviderMoreCommandRef { get; set; }

        #region Private

        #region

        /// <summary>
        /// PageIndex starts at 1, increases on load-more and returns to 1 on refresh. HasNextPage
        /// stays false until a response reports more pages.
        /// </summary>
        private bool HasNextPage { get; set; } = false;
        private int PageIndex { get; set; } = 1;

        #endregion

        #endregion

        #region Public

        /// <summary>
        /// InitAddAnnounceButton sets this to 85 while the list has demands and to 0 while it is
        /// empty.
        /// </summary>
        private GridLength gridRowHeight;
        public GridLength GridRowHeight
        {
            get => gridRowHeight;
            set => SetProperty(ref gridRowHeight, value);
        }

        /// <summary>
        /// Only written while PageIndex is below 2, so later pages cannot change it.
        /// </summary>
        private bool isEmpty;
        public bool IsEmpty
        {
            get => isEmpty;
            set => SetProperty(ref isEmpty, value);
        }

        private Command goToAddNewAnnounce;
        public Command GoToAddNewAnnounce
        {
            get => goToAddNewAnnounce;
            set => SetProperty(ref goToAddNewAnnounce, value);
        }

        /// <summary>
        /// Init sets this to true while it fetches and to false when it finishes or fails;
        /// load-more does nothing while it is true.
        /// </summary>
        private bool isProviderMoreRunning;
        public bool IsProviderMoreRunning
        {
            get => isProviderMoreRunning;
            set => SetProperty(ref isProviderMoreRunning, value);
        }

        private Command refreshCommand;
        public Command RefreshCommand
        {
            get => refreshCommand;
            set => SetProperty(ref refreshCommand, value);
        }

        private Command isAnnounceEnableCommand;
        public Command IsAnnounceEnableCommand
        {
            get => isAnnounceEnableCommand;
            set => SetProperty(ref isAnnounceEnableCommand, value);
        }

        #endregion

        #endregion

        #region Ctor

        public MyClientDemands_ViewModel()
        {

            #region Initialization

            //Init demands
            Init();

            #endregion

            #region Commands

            //Go to add new announce
            GoToAddNewAnnounce = new Command(async () =>
            {

                // A temporary account gets the signup alert and never reaches
                // AddModifyClientDemand_Page.
                try
                {

                    if (!AppConfigCurrentUser.IsTempAccount)
                    {
                        //Push Page
                        await Application.Current.MainPage.Navigation.PushAsync(new AddModifyClientDemand_Page(), animated: true);

                    }
                    else
                    {
                        //Get Signup Alert
                        await GlobalServices.GetSignupAlertAsync();
                    }

                }
                catch (Exception ex)
                {
                    TrackServices.TrackException(ex, "MyAnnounces_ViewModel", nameof(GoToAddNewAnnounce));
                }

            });

            //Load more data
            ProviderMoreCommandRef = new Command(async () =>
            {
                try
                {

                    //Load More Items
                    if (HasNextPage && !IsProviderMoreRunning)
                    {
                        // Set before the page number changes, so a second trigger during the short
                        // delay below is ignored; Init then sets it again and clears it.
                        IsProviderMoreRunning = true;

                        //Increment page Number
                        await Task.Run(async () => 
                        { 

                            // For example, PageIndex 1 becomes 2, and Init(2) below requests the
                            // second page.
                            PageIndex += 1;
                            
                            await Task.Delay(50);  
                        
                        });

                        // This call is not awaited; IsProviderMoreRunning keeps another load-more
                        // from starting before this page has been added.
                        Init(PageIndex);

                    }

                }
                catch (Exception ex)
                {
                    // Clears the guard so that a later trigger can try loading again.
                    IsProviderMoreRunning = false;
                    TrackServices.TrackException(ex, "MyAnnounces_ViewModel", nameof(ProviderMoreCommandRef));
                }
            });

            //Refresh Commad
            RefreshCommand = new Command(async () =>
            {

                try
                {

                    // IsRefreshing is true only around the clear and the 10 ms delay; it is
                    // already false again before Init starts fetching.
                    IsRefreshing = true;

                    //Clear All Demand
                    MyClientDemands_Page.AnnounceStack.Children.Clear();

                    await Task.Delay(10);

                    IsRefreshing = false;

                    // Must come before Init: InitAddAnnounceButton updates IsEmpty only while
                    // PageIndex is below 2, so this reset lets a refresh change the empty state
                    // again.
                    PageIndex = 1;
                    // Not awaited. Init is async void and catches its own exceptions, so none
                    // reach this catch.
                    Init();

                }
                catch (Exception ex)
                {

                    TrackServices.TrackException(ex, "MyAnnounces_ViewModel", nameof(RefreshCommand));

                }

            });

            //Announce enable commad
            IsAnnounceEnableCommand = new Command<ClientDemandItem>(async (annonceItem) =>
            {

                //Put demand visibility
                try
                {


                    // IsEnable already holds the switch's new position; that value is sent for
                    // this demand's Id.
                    bool result = await ClientDemandServices.PutClientDemandVisibilityAsync(annonceItem.ClientDemand.Id, annonceItem.IsEnable);

                    // On success, the stored IsVisible is updated to match the switch, so the item
                    // and its data agree.
                    if (result)
                    {

                        //Set demand visible value
                        annonceItem.ClientDemand.IsVisible = annonceItem.IsEnable;

                        await ToastServices.DisplayToastAsync(Resources["Updated_successfully"], InfoType.Sucess).ConfigureAwait(true);
                    }
                    else
                    {

                        //Set is announce enable switch visibility to opposite for error
                        annonceItem.Toggled(!annonceItem.IsEnable);

                        await ToastServices.DisplayToastAsync(Resources["Update_failed"], InfoType.Error).ConfigureAwait(true);
                    }
                }
                catch (Exception ex)
                {

                    // Unlike a false result, this path does not call Toggled, so the switch keeps
                    // its new position.
                    TrackServices.TrackException(ex, "MyAnnounces_ViewModel", "IsPromoEnableCommand");
                    await ToastServices.DisplayToastAsync(Resources["Update_failed"], InfoType.Error).ConfigureAwait(true);

                }
            });

            #endregion
        }

        #endregion

        #region Methods

        /// <summary>
        /// Async void, so callers cannot await it. A null response leaves HasNextPage unchanged. A
        /// null response or one with no data marks the list empty, but only on the first page. Any
        /// exception is tracked and clears IsProviderMoreRunning.
        /// </summary>
        private async void Init(int pageIndex = 1)
        {
            try
            {

                IsProviderMoreRunning = true;

                //Get demands
                PagedResponse<GetClientDemandDetailedResponse> response = await ClientDemandServices.GetMyDemandsAsync(pageIndex);

                if (response != null)
                {

                    //Set is has next page
                    HasNextPage = response.HasNextPage;

                    if (response.Data != null && response.Data.Count > 0)
                    {

                        InitAddAnnounceButton(false);

                        // Items are added after the ones already there and never replace them, so
                        // the stack grows page by page until RefreshCommand clears it.
                        await InitDemandStackAsync(response.Data);

                    }
                    else
                    {

                        InitAddAnnounceButton(true);

                    }
                }
                else
                {

                    InitAddAnnounceButton(true);

                }

                IsProviderMoreRunning = false;

            }
            catch (Exception ex)
            {

                IsProviderMoreRunning = false;

                TrackServices.TrackException(ex, "MyAnnounces_ViewModel", nameof(Init));

            }
        }

        //Init Add New Announce button when empty list promo
        private void InitAddAnnounceButton(bool isEmptyValue)
        {

            //Set empty state only one time
            if (PageIndex < 2)
                IsEmpty = isEmptyValue;

            // The height follows IsEmpty, not isEmptyValue. For example, page 1 returns 10 demands
            // (IsEmpty false) and page 2 returns none: isEmptyValue is true but is ignored because
            // PageIndex is 2, so the height stays 85.
            if (!IsEmpty)
            {
                GridRowHeight = 85;
            }
            else
            {
                GridRowHeight = 0;
            }

        }

        //Init demand stack
        private async Task InitDemandStackAsync(List<GetClientDemandDetailedResponse> promos)
        {
            try
            {

                // Every item shares IsAnnounceEnableCommand and is marked as the user's own
                // demand.
                foreach (GetClientDemandDetailedResponse promo in promos)
                {

                    MyClientDemands_Page.AnnounceStack.Children.Add(new ClientDemandItem()
                    {

                        ClientDemand = promo,
                        IsEnableCommand = IsAnnounceEnableCommand,
                        IsMyDemand = true

                    });

                }

            }
            catch (Exception ex)
            {
                // An exception stops the remaining demands from being added; items already added
                // stay in the stack.
                TrackServices.TrackException(ex, "MyPromo_ViewModel", "InitPromoStackAsync");
            }
        }

        #endregion
    }
}

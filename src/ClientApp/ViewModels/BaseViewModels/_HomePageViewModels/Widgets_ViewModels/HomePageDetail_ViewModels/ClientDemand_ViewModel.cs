/*
 * Loads client demands page by page from ClientDemandServices into the static DemandStack of
 * ClientDemandPage, one ClientDemandItem per demand, and handles pull-to-refresh, load-more,
 * adding a demand and unlocking one. The constructor starts the first load and builds the
 * commands. Init fetches a page, clears the stack for page 1 and passes the data to
 * InitDemandsStack. Load-more goes through the static ProviderMoreCommandRef, is gated by
 * HasNextPage and IsProviderMoreRunning, and advances PageIndex. Each item receives
 * UnlockDemandCommand, which unlocks either through an active subscription or through a coin
 * payment.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls.ListView.ListItem.AnnonceItem;
using Bridario.MobileApp.Client.AppToolKit.Controls.Popups;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views;
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDemandDTO;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.SubsDTO;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.WalletDTO;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail.TabbedPages;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.SubscriptionPages;
using Bridario.MobileApp.Client.Shared.Models;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.MyAnnouncesViews;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.Wallet_Pages;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels._HomePageViewModels.Widgets_ViewModels.HomePageDetail_ViewModels
{
    public class ClientDemand_ViewModel : BaseViewModel
    {
        #region Fields
        /// <summary>
        /// True while a page load runs; load-more is ignored while it is set, so two pages are
        /// never requested at the same time through that command.
        /// </summary>
        private bool isProviderMoreRunning;
        private bool isEmpty;
        private Command refreshCommand;
        private Command addAnnounceCommand;
        private Command unlockDemandCommand;

        #endregion

        #region Constructor
        public ClientDemand_ViewModel()
        {
            // Set before the first load so that load-more calls arriving before Init finishes do
            // nothing; Init clears it once the page is handled.
            IsProviderMoreRunning = true;

            // Not awaited: the constructor returns at once and page 1 arrives later. Init catches
            // its own exceptions, so a failure here never reaches the constructor.
            Init();

            #region Refresh Command Implementation
            RefreshCommand = new Command(async () =>
            {
                try
                {
                    // IsBusy is shared with UnlockDemandCommand, so a refresh started during
                    // another refresh or an unlock is dropped.
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        IsRefreshing = true;
                        // Refresh reloads page 1, so a later load-more goes on from there.
                        PageIndex = 1;
                        await Init(1);
                        await Task.Delay(10);
                        IsRefreshing = false;
                        IsBusy = false;
                    }
                }
                catch (Exception ex)
                {
                    IsBusy = false;
                    TrackServices.TrackException(ex, nameof(ClientDemand_ViewModel), nameof(RefreshCommand));
                }
            });
            #endregion

            #region ProviderMore Command Reference Implementation
            // Static, so each newly constructed instance overwrites it and the last one owns it.
            // Pre-increment: with PageIndex 1 this requests page 2 and leaves PageIndex at 2.
            ProviderMoreCommandRef = new Command(async () =>
            {
                try
                {
                    if (HasNextPage && !IsProviderMoreRunning)
                    {
                        await Init(++PageIndex);
                    }
                }
                catch (Exception ex)
                {
                    IsProviderMoreRunning = false;
                    TrackServices.TrackException(ex, nameof(SouqBridario_ViewModel), nameof(ProviderMoreCommandRef));
                }
            });
            #endregion

            #region Add Announce Command Implementation
            AddAnnounceCommand = new Command(async () =>
            {
                try
                {
                    // Temporary accounts get the signup alert instead of the add page.
                    if (!AppConfigCurrentUser.IsTempAccount)
                    {
                        IsRunning = true;

                        await Application.Current.MainPage.Navigation.PushAsync(new AddModifyClientDemand_Page());

                        IsRunning = false;
                    }
                    else
                    {
                        await GlobalServices.GetSignupAlertAsync();
                    }
                }
                catch (Exception ex)
                {
                    IsRunning = false;
                    TrackServices.TrackException(ex, nameof(ClientDemand_ViewModel), nameof(UnlockDemandCommand));
                }
            });
            #endregion

            #region Unlock Demand Command Implementation
            // Receives the tapped item as its parameter. IsBusy blocks refresh and repeated taps
            // until the unlock finishes.
            UnlockDemandCommand = new Command<ClientDemandItem>(async (ClientDemandItem demand) =>
            {
                try
                {
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        IsRunning = true;

                        User user = await UserServices.GetUserAsync();

                        // An active subscription unlocks the item locally, with no payment call.
                        if (user.SubscriptionStatus.Status == SubscriptionStatus.Active)
                        {
                            demand.UnlockDemand();
                        }
                        else
                        {
                            // The coin price of an unlock is fetched from the wallet service on
                            // every attempt that is not covered by a subscription.
                            GetTransactionTypeByIdResponse transactionType = await WalletServices.GetClientDemandUnlockTransactionTypeAsync();

                            // The comparison is strictly less than. With 3 coins and a price of 5,
                            // the low-funds popup opens; with exactly 5 coins, the payment goes
                            // ahead.
                            if (user.Wallet.TotalCoins < transactionType.CoinAmount)
                            {
                                await Application.Current.MainPage.Navigation.PushPopupAsync(new PopupView(new ConfirmView(
                                    Resources["Low_funds_alert"],
                                    Resources["Upgrade_subscription_coins"],
                                    Resources["Buy_subscription"],
                                    Resources["Buy_Coins"],
                                    false,
                                    async () =>
                                    {
                                        // First callback: closes the popup, then opens the coin
                                        // pack offer page.
                                        try
                                        {
                                            await Application.Current.MainPage.Navigation.PopPopupAsync();

                                            await Application.Current.MainPage.Navigation.PushAsync(new CoinPackOfferPage());
                                        }
                                        catch (Exception ex)
                                        {
                                            TrackServices.TrackException(ex, nameof(ClientDemand_ViewModel), nameof(UnlockDemandCommand) + " --> Cancel Action");
                                        }
                                    },
                                    async () =>
                                    {
                                        // Second callback: closes the popup, then opens the
                                        // subscription page.
                                        try
                                        {
                                            await Application.Current.MainPage.Navigation.PopPopupAsync();

                                            await Application.Current.MainPage.Navigation.PushAsync(new SubscriptionPage());
                                        }
                                        catch (Exception ex)
                                        {
                                            TrackServices.TrackException(ex, nameof(ClientDemand_ViewModel), nameof(UnlockDemandCommand) + " --> Confirm Action");
                                        }
                                    }
                                )), true).ConfigureAwait(true);
                            }
                            else
                            {

                                // Pays with coins on the server. The item is unlocked only when
                                // the call returns true; otherwise an error toast shows and the
                                // item stays locked.
                                if (await ServicePayCoinServices.UnlockClientDemandAsync(demand.ClientDemand.Id))
                                {
                                    demand.UnlockDemand();
                                }
                                else
                                {
                                    await ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], InfoType.Error);
                                }
                            }
                        }

                        // Reached on every branch above that ends without throwing.
                        IsBusy = false;
                        IsRunning = false;
                    }
                }
                catch (Exception ex)
                {
                    // The flags are also reset here, so a failed call does not leave refresh and
                    // unlock blocked.
                    IsBusy = false;
                    IsRunning = false;
                    TrackServices.TrackException(ex, nameof(ClientDemand_ViewModel), nameof(UnlockDemandCommand));

                    await ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], InfoType.Error);
                }
            });
            #endregion
        }
        #endregion

        #region Methods
        /// <summary>
        /// Fetches one page of demands and renders it. It never throws: failures are tracked and
        /// mark the list empty.
        /// </summary>
        private async Task Init(int pageIndex = 1)
        {
            try
            {
                IsProviderMoreRunning = true;

                // Awaited before the demand request; the returned user is not kept here.
                await UserServices.GetUserAsync();

                PagedResponse<GetClientDemandDetailedResponse> res = await ClientDemandServices.GetHomeDemandsAsync(pageIndex);

                if (res != null)
                {
                    // Page 1 starts the list again; later pages are appended below it.
                    if (pageIndex == 1)
                        ClientDemandPage.DemandStack?.Children.Clear();

                    HasNextPage = res.HasNextPage;

                    // Set from this page's data alone, whatever the page index.
                    IsEmpty = !res.Data.Any();

                    await InitDemandsStack(res.Data);
                }
                else
                {
                    // A null response on a later page leaves IsEmpty, HasNextPage and the items
                    // already shown as they were.
                    if (pageIndex == 1)
                    {
                        IsEmpty = true;
                    }
                }

                IsProviderMoreRunning = false;
            }
            catch (Exception ex)
            {
                IsEmpty = true;
                IsProviderMoreRunning = false;
                TrackServices.TrackException(ex, nameof(ClientDemand_ViewModel), nameof(Init));
            }
        }

        /// <summary>
        /// Adds one ClientDemandItem per demand, in list order, to the static DemandStack. Each
        /// item has its contact buttons disabled and its status tag hidden, and uses this view
        /// model's UnlockDemandCommand.
        /// </summary>
        private async Task InitDemandsStack(System.Collections.Generic.List<GetClientDemandDetailedResponse> list)
        {
            try
            {
                foreach (GetClientDemandDetailedResponse demand in list)
                {
                    // The page's stack may not exist yet when a load finishes. Each demand waits
                    // 100 ms once while the stack is null and then adds. If the stack is still
                    // null, the add throws and the catch marks the list empty.
                    if (ClientDemandPage.DemandStack == null)
                    {
                        await Task.Delay(100);
                    }

                    ClientDemandPage.DemandStack.Children.Add(
                        new ClientDemandItem()
                        {
                            ClientDemand = demand,

                            IsContactBtnsEnabled = false,

                            UnlockCommand = UnlockDemandCommand,

                            HideStatusTag = true
                        }
                    );
                }
            }
            catch (Exception ex)
            {
                IsEmpty = true;
                TrackServices.TrackException(ex, nameof(ClientDemand_ViewModel), nameof(InitDemandsStack));
            }
        }
        #endregion

        #region IsProviderMoreRunning Property
        public bool IsProviderMoreRunning
        {
            get
            {
                return isProviderMoreRunning;
            }

            set
            {
                SetProperty(ref isProviderMoreRunning, value);
            }
        }
        #endregion

        #region IsEmpty Property
        public bool IsEmpty
        {
            get
            {
                return isEmpty;
            }

            set
            {
                SetProperty(ref isEmpty, value);
            }
        }
        #endregion

        #region RefreshCommand Property
        public Command RefreshCommand
        {
            get
            {
                return refreshCommand;
            }

            set
            {
                SetProperty(ref refreshCommand, value);
            }
        }
        #endregion

        #region AddAnnounceCommand Property
        public Command AddAnnounceCommand
        {
            get
            {
                return addAnnounceCommand;
            }

            set
            {
                SetProperty(ref addAnnounceCommand, value);
            }
        }
        #endregion

        #region UnlockDemandCommand Property
        public Command UnlockDemandCommand
        {
            get
            {
                return unlockDemandCommand;
            }

            set
            {
                SetProperty(ref unlockDemandCommand, value);
            }
        }
        #endregion

        #region ProviderMoreCommandRef Property
        /// <summary>
        /// Static: each new instance replaces it with its own load-more command.
        /// </summary>
        public static Command ProviderMoreCommandRef { get; set; }

        /// <summary>
        /// Copied from the last non-null response. It stays false until a page has loaded, so
        /// load-more does nothing before then.
        /// </summary>
        private bool HasNextPage { get; set; }

        /// <summary>
        /// The page last requested. Refresh resets it to 1, and load-more increments it before the
        /// request.
        /// </summary>
        private int PageIndex { get; set; } = 1;
        #endregion
    }
}

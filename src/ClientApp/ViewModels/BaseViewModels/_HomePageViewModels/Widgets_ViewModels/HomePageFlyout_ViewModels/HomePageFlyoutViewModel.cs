/*
 * View model behind the home page flyout menu. On construction it loads the current user once to
 * fill IsNotUser, Wallet and SubscriptionStatus, and it wires each menu command to a private async
 * action that pushes a page onto the main page's navigation stack. Each action uses the inherited
 * IsBusy flag as a gate, so a tap that arrives while an earlier push is still running is ignored,
 * and most actions also toggle IsRunning. The notification, address, services, promo, announce and
 * favourite actions check AppConfigCurrentUser.IsTempAccount and show a sign-up alert instead of
 * navigating for temporary accounts; subscription and transactions skip that check. Failures are
 * tracked and shown as an error toast.
 */
using System;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.SubscriptionPages;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.Notification_Page;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page;
using Bridario.MobileApp.Client.ClientApp.Behaviors;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.MyPromoViews;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.MyAnnouncesViews;
using Xamarin.Forms;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.ClientApp.Views.SharedPages;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.CanDo;
using Bridario.MobileApp.Client.ClientApp.Models;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.Wallet_Pages;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.FavoritePage;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.WalletDTO;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.SubsDTO;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels._HomePageViewModels.Widgets_ViewModels.HomePageFlyout_ViewModels
{
    /// <summary>
    /// The state and commands are bound from the flyout view; all properties use SetProperty, so
    /// changes raise notifications to bound controls.
    /// </summary>
    public class HomePageFlyoutViewModel : BaseViewModel
    {

        #region Public props



        /// <summary>
        /// True when the loaded user's Type is anything other than UserType.User; it stays false
        /// until Init finishes or if loading fails.
        /// </summary>
        bool isNotUser;
        public bool IsNotUser
        {
            get { return isNotUser; }
            set { SetProperty(ref isNotUser, value); }
        }



        /// <summary>
        /// Taken from the loaded user's Wallet in Init; null until then.
        /// </summary>
        GetWalletByUserResponse wallet;
        public GetWalletByUserResponse Wallet
        {
            get { return wallet; }
            set { SetProperty(ref wallet, value); }
        }




        /// <summary>
        /// Taken from the loaded user's SubscriptionStatus in Init; null until then.
        /// </summary>
        GetUserSubscriptionStatus subscriptionStatus;
        public GetUserSubscriptionStatus SubscriptionStatus
        {
            get { return subscriptionStatus; }
            set { SetProperty(ref subscriptionStatus, value); }
        }




        /// <summary>
        /// Each command property is assigned once in the constructor; the setter only exists so
        /// assignment goes through SetProperty.
        /// </summary>
        Command buySubscriptionCommand;
        public Command BuySubscriptionCommand
        {
            get { return buySubscriptionCommand; }
            set { SetProperty(ref buySubscriptionCommand, value); }
        }



        Command goToNotificationPageCommand;
        public Command GoToNotificationPageCommand
        {
            get { return goToNotificationPageCommand; }
            set { SetProperty(ref goToNotificationPageCommand, value); }
        }




        Command goToMyAddressCommand;
        public Command GoToMyAddressCommand
        {
            get { return goToMyAddressCommand; }
            set { SetProperty(ref goToMyAddressCommand, value); }
        }




        Command goToMyServicesCommand;
        public Command GoToMyServicesCommand
        {
            get { return goToMyServicesCommand; }
            set { SetProperty(ref goToMyServicesCommand, value); }
        }



        Command goToMyPromoCommand;
        public Command GoToMyPromoCommand
        {
            get { return goToMyPromoCommand; }
            set { SetProperty(ref goToMyPromoCommand, value); }
        }



        Command goToMyAnnouncesCommand;
        public Command GoToMyAnnouncesCommand
        {
            get { return goToMyAnnouncesCommand; }
            set { SetProperty(ref goToMyAnnouncesCommand, value); }
        }




        Command goToMyTransactionsCommand;
        public Command GoToMyTransactionsCommand
        {
            get { return goToMyTransactionsCommand; }
            set { SetProperty(ref goToMyTransactionsCommand, value); }
        }





        Command goToFavouritePageCommand;
        public Command GoToFavouritePageCommand
        {
            get { return goToFavouritePageCommand; }
            set { SetProperty(ref goToFavouritePageCommand, value); }
        }





        #endregion


        #region Constracture

        /// <summary>
        /// Init is async void, so it returns at its first await and the commands are created before
        /// user data arrives; the three user-derived properties are filled later and notify the
        /// view when they are.
        /// </summary>
        public HomePageFlyoutViewModel()
        {

            Init();

            // ConfigureAwait(true) keeps each continuation on the captured context, so navigation
            // calls and bound property updates after an await run where they started. Each action
            // catches its own exceptions, which matters because Command does not observe the task
            // the async lambda produces.
            BuySubscriptionCommand = new Command(async () => await BuySubscriptionCommandAction().ConfigureAwait(true));
            GoToNotificationPageCommand = new Command(async () => await GoToNotificationPageCommandAction().ConfigureAwait(true));
            GoToMyAddressCommand = new Command(async () => await GoToMyAddressCommandAction().ConfigureAwait(true));
            GoToMyServicesCommand = new Command(async () => await GoToMyServicesCommandAction().ConfigureAwait(true));
            GoToMyPromoCommand = new Command(async () => await GoToMyPromoCommandAction().ConfigureAwait(true));
            GoToMyAnnouncesCommand = new Command(async () => await GoToMyAnnouncesCommandAction().ConfigureAwait(true));
            GoToMyTransactionsCommand = new Command(async () => await GoToMyTransactionsCommandAction().ConfigureAwait(true));
            GoToFavouritePageCommand = new Command(async () => await GoToFavouritePageCommandAction().ConfigureAwait(true));
        }

        #endregion



        //Init
        private async void Init()
        {
            try
            {
                // The user is loaded once per view model instance; later changes to the user are
                // not reflected in these properties unless a new instance is created.
                var user = await UserServices.GetUserAsync(false).ConfigureAwait(true);
                // For example, a user whose Type is UserType.User gives false, and any other value
                // of the enum gives true.
                IsNotUser = user.Type is not UserType.User;
                Wallet = user.Wallet;
                SubscriptionStatus = user.SubscriptionStatus;
            }
            catch (Exception ex)
            {
                // Errors are only tracked, not shown; the properties keep their default values, so
                // IsNotUser reads false and Wallet and SubscriptionStatus stay null.
                TrackServices.TrackException(ex, nameof(GoToMyServicesCommand),nameof(Init));
            } 
        }


        //BuySubscriptionCommand
        private async Task BuySubscriptionCommandAction()
        {
            try
            {
                // Gate shared by every action: while one push is in progress, any command tap
                // reaches this check and does nothing.
                if (IsBusy is false)
                {
                    IsBusy = true;

                    // go to page
                    await Application.Current.MainPage.Navigation.PushAsync(new SubscriptionPage()).ConfigureAwait(true);

                    // IsBusy is cleared only after PushAsync completes, so the gate covers the
                    // whole navigation animation.
                    IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                // Resetting here lets later taps work again after a failed push; without it IsBusy
                // would stay true and every command would become inert.
                IsBusy = false;
                TrackServices.TrackException(ex, nameof(HomePageFlyoutViewModel), nameof(BuySubscriptionCommand));
                await ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], InfoType.Error).ConfigureAwait(true);
            }
        }


        //GoToNotificationPageCommand
        private async Task GoToNotificationPageCommandAction()
        {
            try
            {
                if (IsBusy is false)
                {
                    // IsRunning is raised alongside IsBusy here, unlike the subscription action
                    // which only sets IsBusy.
                    IsRunning = true;
                    IsBusy = true;

                    //Check If User Is Authenticated
                    if (AppConfigCurrentUser.IsTempAccount is false)
                    {
                        // go to page
                        await Application.Current.MainPage.Navigation.PushAsync(new NotificationPage(), true).ConfigureAwait(true);
                    }
                    else
                    {
                        // Temporary accounts get the sign-up alert instead of the page; the busy
                        // flags stay set until the alert call returns.
                        await GlobalServices.GetSignupAlertAsync().ConfigureAwait(true);
                    }


                    IsBusy = false;
                    IsRunning = false;
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                IsRunning = false;
                // This catch reads the message through LanguageServices.Instance.Resources, while
                // most other handlers use the inherited Resources indexer with the same key.
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error).ConfigureAwait(true);
                TrackServices.TrackException(ex, "DefaultPage_ViewModel", nameof(HomePageFlyoutViewModel));
            }
        }


        //GoToMyAddressCommand
        private async Task GoToMyAddressCommandAction()
        {
            try
            {
                if (IsBusy is false)
                {
                    IsRunning = true;
                    IsBusy = true;

                    //Check If User Is Authenticated
                    if (AppConfigCurrentUser.IsTempAccount is false)
                    {
                        //go to ProfilePage
                        await Application.Current.MainPage.Navigation.PushAsync(new ProfileMenuPage("EditeAddress")).ConfigureAwait(true);
                        // Waiting 100 ms after the push keeps IsBusy and IsRunning set for that
                        // extra time before the flags are cleared.
                        await Task.Delay(100).ConfigureAwait(true);
                    }
                    else
                    {
                        await GlobalServices.GetSignupAlertAsync().ConfigureAwait(true);
                    }

                    IsBusy = false;
                    IsRunning = false;
                }

            }
            catch (Exception ex)
            {
                // Both flags are cleared before the toast is awaited, so the menu is usable again
                // even while the toast is showing.
                IsRunning = false;
                IsBusy = false;
                await ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], InfoType.Error).ConfigureAwait(true);
                TrackServices.TrackException(ex, "ProfilePage_ViewModel", "GoToMenuCommand");
            }
        }


        //GoToMyServicesCommand
        private async Task GoToMyServicesCommandAction()
        {

            try
            {
                // Here the temp-account check comes before the busy gate, so a temporary account
                // gets the sign-up alert even while another action is busy, and neither flag is
                // set on that path; IsRunning is never touched by this action.
                if (AppConfigCurrentUser.IsTempAccount is false)
                {
                    if (IsBusy is false)
                    {
                        // The page receives a callback that runs later, when that page invokes it
                        // with the selected categories, so its work happens after this method has
                        // already returned.
                        IsBusy = true;

                        //go to service categories page
                        await Application.Current.MainPage.Navigation.PushAsync(new Choose_Service_Categories_Page(async (list) =>
                        {
                            try
                            {

                                // Only child category ids are collected, flattened in order; for
                                // example two selected parents with children 3, 4 and 7 give [3,
                                // 4, 7], and the parent ids themselves are not sent.
                                var catIds = new System.Collections.Generic.List<int>();

                                foreach (var item1 in list)
                                {
                                    foreach (var item2 in item1.ChildCategories)
                                    {
                                        catIds.Add(item2.Id);
                                    }
                                }
                                // The user is fetched again at callback time for its Type, while
                                // the id comes from AppConfigCurrentUser.CurrentUser.
                                var request = new PutCanDoRequest()
                                {
                                    UserId = AppConfigCurrentUser.CurrentUser.Id,
                                    NewCanDoCatIds = catIds,
                                    UserType = (await UserServices.GetUserAsync(false).ConfigureAwait(true)).Type
                                };
                                // PutCanDoAsync returns a bool: true closes the category page and
                                // shows a success toast, false leaves the page open and shows an
                                // error toast.
                                if (await UserServices.PutCanDoAsync(request).ConfigureAwait(true))
                                {
                                    //traking
                                    TrackServices.TrackEvent("provider modified their services", "ProfilePage_ViewModel", "EditServicesCommand Action");

                                    // PopAsync is not awaited, so the success toast is requested
                                    // while the pop is still in progress.
                                    Application.Current.MainPage.Navigation.PopAsync();
                                    await ToastServices.DisplayToastAsync(Resources["services_updated_sucessfully"], InfoType.Sucess).ConfigureAwait(true);

                                }
                                else
                                {
                                    await ToastServices.DisplayToastAsync(Resources["something_wrong_updating_services"], InfoType.Error).ConfigureAwait(true);
                                }

                            }
                            catch (Exception ex)
                            {
                                // The callback needs its own try because it runs after the outer
                                // try has finished; exceptions here never reach the outer catch,
                                // and the busy flags are not involved.
                                await ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], InfoType.Error).ConfigureAwait(true);
                                TrackServices.TrackException(ex, "ProfilePage_ViewModel", $"NextButton_Clicked  --> new {nameof(Choose_Service_Categories_Page)} Action");
                            }

                        })).ConfigureAwait(true);
                       

                        // IsBusy is released as soon as the category page has been pushed, not
                        // when the user finishes choosing categories.
                        IsBusy = false;
                    }
                }
                else
                {
                    await GlobalServices.GetSignupAlertAsync().ConfigureAwait(true);
                }
            }
            catch (Exception ex)
            {
                // Only IsBusy is reset since this action never raises IsRunning.
                IsBusy = false;
                await ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], InfoType.Error).ConfigureAwait(true);
                TrackServices.TrackException(ex, nameof(HomePageFlyoutViewModel), nameof(GoToMyServicesCommand));
            }
        }



        //GoToMyPromoCommand
        private async Task GoToMyPromoCommandAction()
        {

            try
            {

                //Check If User Is Authenticated
                if (AppConfigCurrentUser.IsTempAccount is false)
                {
                    // Like the services action, the busy gate sits inside the temp-account check,
                    // so the sign-up alert is not blocked by IsBusy.
                    if (IsBusy is false)
                    {


                        // The promo page is wrapped in LazyContentPageBehavior, which takes the
                        // title resource and the theme color key, with MyPromo_Page as its
                        // content.
                        IsRunning = true;
                        IsBusy = true;
                        //go to promo page
                        await Application.Current.MainPage.Navigation.PushAsync(new LazyContentPageBehavior(Resources["My_promos"], "ThemeColor")
                        {
                            Content = new MyPromo_Page(),
                        }).ConfigureAwait(true);

                        // The 50 ms wait extends the time both flags stay set after the push
                        // returns.
                        await Task.Delay(50).ConfigureAwait(true);

                        // The flags are cleared only on the navigating path; the sign-up alert
                        // path never set them.
                        IsBusy = false;
                        IsRunning = false;
                    }
                }
                else
                {
                   await GlobalServices.GetSignupAlertAsync().ConfigureAwait(true);
                }


            }
            catch (Exception ex)
            {
                IsRunning = false;
                IsBusy = false;
                await ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], InfoType.Error).ConfigureAwait(true);
                TrackServices.TrackException(ex, nameof(HomePageFlyoutViewModel), nameof(GoToMyPromoCommand));
            }
        }


        //GoToMyAnnouncesCommand
        private async Task GoToMyAnnouncesCommandAction()
        {
            try
            {
                // Here the busy gate comes first, so a temporary account's tap is ignored while
                // busy and both flags stay set during the sign-up alert.
                if (IsBusy is false)
                {
                    IsRunning = true;
                    IsBusy = true;

                    //Check If User Is Authenticated
                    if (AppConfigCurrentUser.IsTempAccount is false)
                    {
                        //go to announces page
                        await Application.Current.MainPage.Navigation.PushAsync(new LazyContentPageBehavior(Resources["Add_Announce"], "ThemeColor")
                        {
                            Content = new MyClientDemands_Page()
                        }).ConfigureAwait(true);

                        // The 100 ms wait after pushing the announces page keeps both flags set a
                        // little longer, as in the address action.
                        await Task.Delay(100).ConfigureAwait(true);
                    }
                    else
                    {
                       await GlobalServices.GetSignupAlertAsync().ConfigureAwait(true);
                    }

                    // Reached on both the navigating and the sign-up alert paths, so the flags are
                    // always cleared on normal completion.
                    IsBusy = false;
                    IsRunning = false;
                }
            }
            catch (Exception ex)
            {
                IsRunning = false;
                IsBusy = false;
                await ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], InfoType.Error).ConfigureAwait(true);
                TrackServices.TrackException(ex, "ProfilePage_ViewModel", nameof(GoToMyAnnouncesCommand));
            }
        }



        //GoToMyTransactionsCommandAction
        private async Task GoToMyTransactionsCommandAction()
        {
            try
            {
                // No temp-account check here: any user, including a temporary one, is taken
                // straight to TransactionsPage.
                if (IsBusy is false)
                {
                    IsRunning = true;
                    IsBusy = true;

                    //go to my transactions page
                    await Application.Current.MainPage.Navigation.PushAsync(new TransactionsPage()).ConfigureAwait(true);


                    // Cleared after the push completes, so repeated taps during navigation cannot
                    // push a second transactions page.
                    IsBusy = false;
                    IsRunning = false;
                }
            }
            catch (Exception ex)
            {
                IsRunning = false;
                IsBusy = false;
                await ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], InfoType.Error).ConfigureAwait(true);
                TrackServices.TrackException(ex, nameof(HomePageFlyoutViewModel), nameof(GoToMyTransactionsCommand));
            }
        }



        //GoToFavouritePageCommandAction
        private async Task GoToFavouritePageCommandAction()
        {
            try
            {
                if (IsBusy is false)
                {
                    // Same pattern as the notification action: gate, both flags, then the
                    // temp-account check.
                    IsRunning = true;
                    IsBusy = true;

                    //Check If User Is Authenticated
                    if (AppConfigCurrentUser.IsTempAccount is false)
                    {
                        // go to page
                        await Application.Current.MainPage.Navigation.PushAsync(new FavoritePage(), true).ConfigureAwait(true);
                    }
                    else
                    {
                        // The sign-up alert replaces navigation for temporary accounts; the flags
                        // are cleared afterwards by the lines below.
                        await GlobalServices.GetSignupAlertAsync().ConfigureAwait(true);
                    }

                    IsBusy = false;
                    IsRunning = false;
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                IsRunning = false;
                // Like the notification handler, the error text is read through
                // LanguageServices.Instance.Resources instead of the inherited Resources.
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error).ConfigureAwait(true);
                TrackServices.TrackException(ex, nameof(HomePageFlyoutViewModel), nameof(GoToFavouritePageCommand));
            }
        }


    }

}

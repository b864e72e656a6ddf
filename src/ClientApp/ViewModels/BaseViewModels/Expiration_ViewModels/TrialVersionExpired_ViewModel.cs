/*
 * Backs a trial-expired screen with four bindable commands: confirm and then call
 * UserServices.ReturnToUserAsync for the current user before moving to HomePage, open the
 * subscription page, open the coin-pack offer page, or show sales agent contacts in a bottom
 * sheet. Each command is built once in the constructor and checks the inherited IsBusy flag, so a
 * tap is ignored while another command's work is still in progress. The two purchase pages are
 * handed a command that ends in GoToHomePage, which pushes ProviderHomePage and then calls
 * NavigationServices.RemoveAllPreviousNavigationStack with that page's name. Failures are reported
 * to TrackServices, and the command-level handlers also show an error toast.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls;
using Bridario.MobileApp.Client.AppToolKit.Controls.Popups;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views;
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Services.DataServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.SubscriptionPages;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.Wallet_Pages;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.Expiration_ViewModels
{
    public class TrialVersionExpired_ViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing fields for the four command properties; each is assigned once in the
        /// constructor.
        /// </summary>
        Command cancleCommand;
        Command buyPacksCommand;
        Command buyCoinsCommand;
        Command getAgentsContactsCommand;

        /// <summary>
        /// Builds all four commands; the view binds to the properties below, whose setters go
        /// through the inherited SetProperty.
        /// </summary>
        public TrialVersionExpired_ViewModel()
        {
            CancleCommand = new Command(
                 async () =>
                 {
                     try
                     {
                         // A tap that arrives while IsBusy is set does nothing; it is dropped, not
                         // queued.
                         if (IsBusy == false)
                         {
                             IsBusy = true;

                             // ConfirmViewVertical receives four localized strings and two
                             // callbacks, and is wrapped in a PopupView pushed through
                             // Rg.Plugins.Popup on the current MainPage's navigation.
                             await Application.Current.MainPage.Navigation.PushPopupAsync(new PopupView(new ConfirmViewVertical(
                                                       Resources["Are_u_sure"],
                                                      Resources["You_continue_application_individual"],
                                                      Resources["Yes_Ill_come_back_later"],
                                                      Resources["Return_as_user"],
                                                      topActionButton:
                                                             async () =>
                                                             {
                                                                 try
                                                                 {
                                                                     // The top button only closes the popup, leaving the
                                                                     // user on this screen.
                                                                     await Application.Current.MainPage.Navigation.PopPopupAsync();
                                                                 }
                                                                 catch (Exception ex)
                                                                 {
                                                                     TrackServices.TrackException(ex, "TrialVersionExpired_ViewModel", "CancleCommand --> Confirm Action");
                                                                 }
                                                             },
                                                      downActionButton:
                                                          async () =>
                                                          {
                                                              try
                                                              {
                                                                  // The current user's Id is needed, so GetUserAsync
                                                                  // is awaited before ReturnToUserAsync is called with
                                                                  // it.
                                                                  var result = await UserServices.ReturnToUserAsync((await UserServices.GetUserAsync()).Id);
                                                                  // Only an explicit true moves on; on false this
                                                                  // callback neither navigates nor closes the popup.
                                                                  if (result == true)
                                                                  {
                                                                      // HomePage is pushed first, so it is already on the
                                                                      // stack when RemoveAllPreviousNavigationStack is
                                                                      // called with its name.
                                                                      await Application.Current.MainPage.Navigation.PushAsync(new HomePage(), true);

                                                                      NavigationServices.RemoveAllPreviousNavigationStack("HomePage");
                                                                  }
                                                              }
                                                              catch (Exception ex)
                                                              {
                                                                  TrackServices.TrackException(ex, "TrialVersionExpired_ViewModel", "CancleCommand --> Confirm Action");
                                                              }
                                                          }))).ConfigureAwait(true);

                             // Runs once PushPopupAsync's task completes; the button callbacks run
                             // later, when tapped, and never touch IsBusy. ConfigureAwait(true)
                             // keeps this continuation on the captured context.
                             IsBusy = false;
                         }
                     }
                     catch (Exception ex)
                     {
                         // Any failure while building or pushing the popup ends in a generic error
                         // toast.
                         await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                         TrackServices.TrackException(ex, "TrialVersionExpired_ViewModel", "CancleCommand");
                     }
                 });

            BuyPacksCommand = new Command(
                async () =>
                {
                    try
                    {
                        if (IsBusy == false)
                        {
                            IsBusy = true;


                            // SubscriptionPage receives a command wrapping GoToHomePage; when the
                            // page executes it, the app moves to ProviderHomePage.
                            await Application.Current.MainPage.Navigation.PushAsync(new SubscriptionPage(new Command(() =>
                            {
                                GoToHomePage();
                            })), true);

                            // IsBusy stays set for 100 ms after the push returns, so a second tap
                            // within that window is still ignored.
                            await Task.Delay(100);
                            IsBusy = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                        TrackServices.TrackException(ex, "TrialVersionExpired_ViewModel", "PayPacksCommand");
                    }
                });

            BuyCoinsCommand = new Command(
                async () =>
                {
                    try
                    {
                        if (IsBusy == false)
                        {
                            IsBusy = true;

                            // Same flow as BuyPacksCommand, with CoinPackOfferPage as the pushed
                            // page.
                            await Application.Current.MainPage.Navigation.PushAsync(new CoinPackOfferPage(new Command(() =>
                            {
                                GoToHomePage();
                            })), true);

                            await Task.Delay(100);
                            IsBusy = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                        TrackServices.TrackException(ex, "TrialVersionExpired_ViewModel", "PayPacksCommand");
                    }
                });


            // Generic command: the view passes the BottomSheet to fill as the command parameter.
            GetAgentsContactsCommand = new Command<BottomSheet>(
               async (BottomSheet sheet) =>
               {
                   try
                   {
                       if (IsBusy == false)
                       {
                           IsBusy = true;
                           // IsRunning is set as well as IsBusy here, the only command in this
                           // class that does so.
                           IsRunning = true;

                           await AppSupportServices.OpenSalesAgentContactListAsync(sheet);

                           IsRunning = false;
                           IsBusy = false;
                       }
                   }
                   catch (Exception ex)
                   {
                       // Both flags are cleared on failure so later taps are accepted again.
                       IsBusy = false;
                       IsRunning = false;

                       TrackServices.TrackException(ex, "CoinPackOffer_ViewModel", "GetAgentsContactsCommand");
                       await ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], InfoType.Error);
                   }
               });
        }

        /// <summary>
        /// Assigned once in the constructor; the setter goes through the inherited SetProperty.
        /// </summary>
        public Command CancleCommand
        {
            get => cancleCommand;
            set
            {
                SetProperty(ref cancleCommand, value);
            }
        }
        public Command BuyPacksCommand
        {
            get => buyPacksCommand;
            set
            {
                SetProperty(ref buyPacksCommand, value);
            }
        }
        public Command BuyCoinsCommand
        {
            get => buyCoinsCommand;
            set
            {
                SetProperty(ref buyCoinsCommand, value);
            }
        }
        public Command GetAgentsContactsCommand
        {
            get => getAgentsContactsCommand;
            set
            {
                SetProperty(ref getAgentsContactsCommand, value);
            }
        }

        /// <summary>
        /// async void so it can be called from the synchronous Command callbacks handed to the
        /// purchase pages; exceptions are caught here because no caller can await it.
        /// </summary>
        private async void GoToHomePage()
        {
            try
            {
                // ProviderHomePage is pushed before RemoveAllPreviousNavigationStack runs with its
                // name, in the same order as the HomePage path in CancleCommand.
                await Application.Current.MainPage.Navigation.PushAsync(new ProviderHomePage(), true);

                NavigationServices.RemoveAllPreviousNavigationStack("ProviderHomePage");
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, "TrialVersionExpired_ViewModel", "GoToHomePage");

            }
        }
    }
}

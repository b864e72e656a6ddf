/*
 * Backs the payment step of a subscription purchase. At construction it copies the payment URI and
 * payment id from the static PaymentSubsPage.PaySubsRes, so that value must be set before this
 * view model is created. The Cancel and Done commands both lead into InitButtonActionAsync. That
 * method reports the chosen outcome to SubscriptionServices with the stored id, refreshes home and
 * wallet data through static command references on other view models, and unwinds the navigation
 * stack. The shared IsRunning flag stops a second tap from sending a second report while the first
 * is still in flight.
 */
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.WalletDTO;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels._HomePageViewModels.Widgets_ViewModels.HomePageDetail_ViewModels;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.WalletViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.SubscriptionPages;
using Bridario.MobileApp.Client.Core.DTOs.SubscriptionDTO;
using Bridario.MobileApp.Client.AppToolKit.Enums;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.Subscription_ViewModels
{
    public class PaymentSubs_ViewModel : BaseViewModel
    {
        #region Public Members
        string paymentURI;
        public string PaymentURI
        {
            get => paymentURI;
            set
            {
                SetProperty(ref paymentURI, value);
            }
        }

        private Command cancleCommand;
        public Command CancleCommand
        {
            get => cancleCommand;
            set
            {
                SetProperty(ref cancleCommand, value);
            }
        }

        private Command doneCommand;
        public Command DoneCommand
        {
            get => doneCommand;
            set
            {
                SetProperty(ref doneCommand, value);
            }
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Server id of the pending payment, used as the key when the Cancel or Done outcome is
        /// reported.
        /// </summary>
        int PaymentSubsId { get; set; }
        #endregion

        #region Constructor
        public PaymentSubs_ViewModel()
        {
            Init();

            CancleCommand = new Command(async () =>
            {
                await InitButtonActionAsync(InitPaymentRequestType.Cancelled);
            });

            DoneCommand = new Command(async () =>
            {
                await InitButtonActionAsync(InitPaymentRequestType.Done);
            });
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Has no await, so it runs to completion inside the constructor; if PaySubsRes is null the
        /// exception is logged and PaymentURI and PaymentSubsId stay at their defaults (null and
        /// 0).
        /// </summary>
        async void Init()
        {
            try
            {
                PaymentURI = PaymentSubsPage.PaySubsRes.PaymentURI; 
                PaymentSubsId = PaymentSubsPage.PaySubsRes.Id;
            }
            catch (System.Exception ex)
            {
                TrackServices.TrackException(ex, "PaymentSubs_ViewModel", "Init");
            }
        }

        async Task InitButtonActionAsync(InitPaymentRequestType action)
        {
            try
            {
                // Re-entry guard: a tap that arrives while a report is still awaited is dropped,
                // not queued.
                if (IsRunning)
                    return;
                IsRunning = true;

                // Capt request 
                var paymentStatusRes = await SubscriptionServices.InitPaymentSubsAsync(PaymentSubsId , action);
                // After the status is logged, home data is refreshed. The subscription page is
                // then removed from under the payment page, and the payment page is popped,
                // leaving the user on the page beneath both. The wallet is refreshed last, and the
                // post-payment command runs only for Done with a Success status.
                TrackServices.TrackEvent($"Payment status tracked as {paymentStatusRes.Status}", "PaymentSubs_ViewModel", "InitButtonActionAsync");

                // Resfersh Home Data
                DefaultPage_ViewModel.RefreshCommandRef?.Execute(true);

                // remove subscription page

                App.Current.MainPage.Navigation.RemovePage(SubscriptionPage.InstancePage);

                // remove payment page
                await App.Current.MainPage.Navigation.PopAsync(true);

                // refresh coins on wallet page 
                CoinPackOffer_ViewModel.RefreshTransactionsCommand?.Execute(null);

                // Invoke Command to update Home Page element >>> Level , Badeg, once the server answers the payment paid
                if (action == InitPaymentRequestType.Done && paymentStatusRes.Status == PaymentStatus.Success)
                    SubscriptionPage.AfterSuccessPaymentCommandRef?.Execute(null);

                IsRunning = false;
            }
            catch (Exception ex)
            {
                // A failure in any step, navigation included, skips every step after it; the flag
                // is cleared here so the buttons work again.
                IsRunning = false;
                await ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], InfoType.Error);
                TrackServices.TrackException(ex, "PaymentSubs_ViewModel", "InitButtonActionAsync");
            }
        }
        #endregion
    }
}

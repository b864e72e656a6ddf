/*
 * Backs the payment page shown after paying for a coin pack. Init copies the payment URI and id
 * from the static PayCoinRes of PaymentCoinPage, so that value must be set before this view model
 * is built. Cancel and Done both report the outcome to the server through InitButtonActionAsync.
 * That method then refreshes the home and offer screens and closes the payment flow.
 */
namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.WalletViewModels
{
    using Bridario.MobileApp.Client.AppToolKit.Enums;
    using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
    using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
    using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels._HomePageViewModels.Widgets_ViewModels.HomePageDetail_ViewModels;
    using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.WalletDTO;
    using System;
    using System.Threading.Tasks;
    using Xamarin.Forms;

    public class PaymentCoin_ViewModel : BaseViewModel
    {
        private string paymentURI;
        private Command cancleCommand;
        private Command doneCommand;
        /// <summary>
        /// Id of the payment request, sent back with the user's Cancel or Done answer.
        /// </summary>
        private int PaymentCoinId { get; set; }
        public PaymentCoin_ViewModel()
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
        public string PaymentURI
        {
            get => paymentURI;
            set => SetProperty(ref paymentURI, value);
        }
        public Command CancleCommand
        {
            get => cancleCommand;
            set => SetProperty(ref cancleCommand, value);
        }
        public Command DoneCommand
        {
            get => doneCommand;
            set => SetProperty(ref doneCommand, value);
        }

        private async void Init()
        {
            try
            {
                PaymentURI = Views.BasePages.Wallet_Pages.PaymentCoinPage.PayCoinRes.PaymentURI;
                PaymentCoinId = Views.BasePages.Wallet_Pages.PaymentCoinPage.PayCoinRes.Id;
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, "PaymentCoin_ViewModel", "Init");
            }
        }
        private async Task InitButtonActionAsync(InitPaymentRequestType action)
        {
            try
            {
                // IsRunning stops a second Cancel or Done from being sent while the first is still
                // in flight.
                if (IsRunning)
                    return;
                IsRunning = true;
                // Reports the user's choice for this payment. The answer's Status is checked
                // below, and only for Done.
                var paymentStatusRes = await WalletServices.InitPaymentCoinAsync(PaymentCoinId, action);
                // Asks the home page to reload, passing true, whether or not the payment went
                // through.
                DefaultPage_ViewModel.RefreshCommandRef?.Execute(true);
                // The offer page is removed before the payment page is popped, so the single pop
                // returns to the page that opened the offer list rather than to the offers.
                Application.Current.MainPage.Navigation.RemovePage(Views.BasePages.Wallet_Pages.CoinPackOfferPage.InstancePage);
                await Application.Current.MainPage.Navigation.PopAsync(true);
                // Rebuilds the pack list through the static command. Nothing happens if no offer
                // view model has set it.
                CoinPackOffer_ViewModel.RefreshTransactionsCommand?.Execute(null);
                if (action == InitPaymentRequestType.Done && paymentStatusRes?.Status == PaymentStatus.Success)
                {
                    // The success callback only runs for a payment the server answers as paid,
                    // never for a cancelled or unpaid one.
                    Views.BasePages.Wallet_Pages.CoinPackOfferPage.AfterSuccessPaymentCommandRef?.Execute(true);
                }
                IsRunning = false;
            }
            catch (Exception ex)
            {
                IsRunning = false;
                await ToastServices.DisplayToastAsync(Resources[$"something_goes_wrong"], InfoType.Error);
                TrackServices.TrackException(ex, "PaymentCoin_ViewModel", "InitButtonActionAsync");
            }
        }
    }
}

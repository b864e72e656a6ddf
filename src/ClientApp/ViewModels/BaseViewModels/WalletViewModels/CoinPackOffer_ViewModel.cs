/*
 * Builds the coin pack offer screen and drives buying from it. Init fetches the offers, sorts them
 * by TotalCoin from most to least, and lays them out two per horizontal row inside the static
 * PacksStack of CoinPackOfferPage. Each offer is an ICointCheckBox bound to SelectPackCommand.
 * That command remembers the chosen box in LastSelectedPack. GetCheckOutPageCommand reads it to
 * open the checkout modal and hands that page a command that pays for the pack and opens the
 * payment page. The static RefreshTransactionsCommand lets other view models rebuild the list.
 */
namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.WalletViewModels
{
    using Bridario.MobileApp.Client.AppToolKit.Controls;
    using Bridario.MobileApp.Client.AppToolKit.Controls.Frames;
    using Bridario.MobileApp.Client.AppToolKit.Enums;
    using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
    using Bridario.MobileApp.Client.AppToolKit.Services.DataServices;
    using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
    using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels._HomePageViewModels.Widgets_ViewModels.HomePageDetail_ViewModels;
    using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.WalletDTO;
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Xamarin.Forms;

    public class CoinPackOffer_ViewModel : BaseViewModel
    {
        private Command selectPackCommand;
        private Command getCheckOutPageCommand;
        private Command getAgentsContactsCommand;

        /// <summary>
        /// The box last passed to SelectPackCommand. It is null until the user picks one, and the
        /// pay command handed to the checkout reads it again when it runs.
        /// </summary>
        private ICointCheckBox LastSelectedPack { get; set; }

        /// <summary>
        /// Static so the payment view model can rebuild the list after a payment. Each new instance
        /// replaces it with a command bound to itself.
        /// </summary>
        public static Command RefreshTransactionsCommand { get; set; }

        public CoinPackOffer_ViewModel()
        {
            Init();

            SelectPackCommand = new Command<ICointCheckBox>((ICointCheckBox pack) =>
            {
                try
                {
                    // Choosing a different box turns the previous one's IsEnable off, so the
                    // earlier choice no longer counts as selected. Tapping the same box again
                    // leaves its state to the control.
                    if (LastSelectedPack != null && pack != LastSelectedPack)
                    {
                        LastSelectedPack.IsEnable = false;
                    }
                    LastSelectedPack = pack;
                }
                catch (Exception ex)
                {
                    TrackServices.TrackException(ex, "CoinPackOffer_ViewModel", "SelectPackCommand");
                }
            });

            RefreshTransactionsCommand = new Command(() =>
            {
                Init();
            });

            GetCheckOutPageCommand = new Command(async () =>
            {
                try
                {
                    // Checkout needs a remembered box whose IsEnable is still true. With no box,
                    // or a box that was switched off, the user gets the warning toast instead.
                    if (LastSelectedPack != null && LastSelectedPack.IsEnable)
                    {
                        // Opens the checkout modally and passes it the offer along with the pay
                        // command that the checkout's confirm button later runs.
                        await Application.Current.MainPage.Navigation
                           .PushModalAsync(new Views.BasePages.Wallet_Pages.CoinsCheckOutPage(
                               LastSelectedPack.CoinPackOffer,
                               new Command(async () =>
                               {
                                   try
                                   {
                                       IsRunning = true;
                                       // Pays for the offer by its Id. A result opens the payment
                                       // page with it. A null result leaves the user where they
                                       // are with the spinner stopped.
                                       var res = await WalletServices.PayCoinAsync(LastSelectedPack.CoinPackOffer.Id);
                                       if (res != null)
                                       {
                                           await Application.Current.MainPage.Navigation.PushAsync(new Views.BasePages.Wallet_Pages.PaymentCoinPage(res));
                                       }
                                       IsRunning = false;
                                   }
                                   catch (Exception ex)
                                   {
                                       IsRunning = false;
                                       await ToastServices.DisplayToastAsync(Resources[$"something_goes_wrong"], InfoType.Error);
                                       TrackServices.TrackException(ex, "CoinPackOffer_ViewModel", "SelectPackCommand");
                                   }
                               })))
                           .ConfigureAwait(true);
                    }
                    else
                    {
                        await ToastServices.DisplayToastAsync(Resources[$"You_must_choose_pack"], InfoType.Warrning);
                    }
                }
                catch (Exception ex)
                {
                    TrackServices.TrackException(ex, "CoinPackOffer_ViewModel", "GetCheckOutPageCommand");
                }
            });

            GetAgentsContactsCommand = new Command<BottomSheet>(async (BottomSheet sheet) =>
            {
                try
                {
                    // IsBusy blocks a second tap from opening the contact list again while the
                    // first is still loading.
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        IsRunning = true;
                        await AppSupportServices.OpenSalesAgentContactListAsync(sheet);
                        IsRunning = false;
                        IsBusy = false;
                    }
                }
                catch (Exception ex)
                {
                    IsBusy = false;
                    IsRunning = false;
                    TrackServices.TrackException(ex, "CoinPackOffer_ViewModel", "GetAgentsContactsCommand");
                    await ToastServices.DisplayToastAsync(Resources[$"something_goes_wrong"], InfoType.Error);
                }
            });
        }

        public Command SelectPackCommand
        {
            get => selectPackCommand;
            set => SetProperty(ref selectPackCommand, value);
        }
        public Command GetCheckOutPageCommand
        {
            get => getCheckOutPageCommand;
            set => SetProperty(ref getCheckOutPageCommand, value);
        }
        public Command GetAgentsContactsCommand
        {
            get => getAgentsContactsCommand;
            set => SetProperty(ref getAgentsContactsCommand, value);
        }

        private async void Init()
        {
            IsBusy = true;
            try
            {
                IsRunning = true;
                bool isAdded = false;
                StackLayout refStack = null;
                int comptStack = 0;
                // Empties the page's stack before loading, so a rerun through
                // RefreshTransactionsCommand does not append a second copy of the rows.
                if (Views.BasePages.Wallet_Pages.CoinPackOfferPage.PacksStack != null) { Views.BasePages.Wallet_Pages.CoinPackOfferPage.PacksStack.Children.Clear(); }
                foreach (var item in (await WalletServices.GetCoinPackOffersAsync()).OrderByDescending(p => p.TotalCoin))
                {
                    isAdded = false;
                    // A count of zero means the previous row was closed, so a new horizontal row
                    // starts here.
                    if (comptStack == 0) { refStack = new StackLayout() { Orientation = StackOrientation.Horizontal }; }
                    refStack.Children.Add(new ICointCheckBox
                    {
                        CoinPackOffer = item,
                        Command = SelectPackCommand,
                    });
                    comptStack++;
                    // The second box fills the row, which is then added to the page, and the count
                    // is reset. For example, five offers give rows of 2, 2 and 1.
                    if (comptStack.Equals(2))
                    {
                        Views.BasePages.Wallet_Pages.CoinPackOfferPage.PacksStack.Children.Add(refStack);
                        comptStack = 0;
                        isAdded = true;
                    }
                }
                // Adds a trailing row that is only half full when the number of offers is odd.
                // With four offers, isAdded is true after the last row and nothing more is added.
                if (!isAdded) { Views.BasePages.Wallet_Pages.CoinPackOfferPage.PacksStack.Children.Add(refStack); }
                IsRunning = false;
            }
            catch (Exception ex)
            {
                IsRunning = false;
                TrackServices.TrackException(ex, "CoinPackOffer_ViewModel", "Init");
            }
            // Placed after the catch so IsBusy is cleared whether the load succeeded or failed.
            IsBusy = false;
        }
    }
}

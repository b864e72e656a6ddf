/*
 * Fills the checkout screen for one coin pack. Init reads the offer and the confirm command that
 * CoinsCheckOutPage holds in static members. It then loads the current user for name, address and
 * phone, and derives the tax split from the pack price. ConfirmCommand closes the modal and then
 * runs the page's stored command, which on the offer screen is the pay command.
 */
namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.WalletViewModels
{
    using Bridario.MobileApp.Client.AppToolKit.Controls;
    using Bridario.MobileApp.Client.AppToolKit.Enums;
    using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
    using Bridario.MobileApp.Client.AppToolKit.Services.DataServices;
    using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
    using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
    using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels._HomePageViewModels.Widgets_ViewModels.HomePageDetail_ViewModels;
    using Bridario.MobileApp.Client.ClientApp.Views.BasePages.Wallet_Pages;
    using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.WalletDTO;
    using System;
    using System.Linq;
    using Xamarin.Forms;

    public class CoinsCheckOut_ViewModel : BaseViewModel
    {
        private string packName;
        private double price = 0.0;
        private double priceHT = 0.0;
        private double tax = 0.0;
        private int totalCoins = 0;
        private string fullName;
        private string fullAddress;
        private string phoneNumber;
        private DateTime startDate;
        private DateTime endDate;
        private Command confirmCommand;

        public CoinsCheckOut_ViewModel()
        {
            Init();

            // Replaces the command Init copied from the page. Init sets that copy before its first
            // await, so this assignment always wins. Closing the checkout before the pay command
            // runs lets the payment page it pushes show once the modal is gone.
            ConfirmCommand = new Command(async () =>
            {
                await Application.Current.MainPage.Navigation.PopModalAsync();
                CoinsCheckOutPage.ConfirmCommand.Execute(null);
            });
        }

        public string PackName
        {
            get => packName;
            set => SetProperty(ref packName, value);
        }

        public double Price
        {
            get => price;
            set => SetProperty(ref price, value);
        }

        public double PriceHT
        {
            get => priceHT;
            set => SetProperty(ref priceHT, value);
        }

        public double Tax
        {
            get => tax;
            set => SetProperty(ref tax, value);
        }

        public int TotalCoins
        {
            get => totalCoins;
            set => SetProperty(ref totalCoins, value);
        }

        public string FullName
        {
            get => fullName;
            set => SetProperty(ref fullName, value);
        }

        public string FullAddress
        {
            get => fullAddress;
            set => SetProperty(ref fullAddress, value);
        }

        public string PhoneNumber
        {
            get => phoneNumber;
            set => SetProperty(ref phoneNumber, value);
        }

        public DateTime StartDate
        {
            get => startDate;
            set => SetProperty(ref startDate, value);
        }

        public DateTime EndDate
        {
            get => endDate;
            set => SetProperty(ref endDate, value);
        }

        public Command ConfirmCommand
        {
            get => confirmCommand;
            set => SetProperty(ref confirmCommand, value);
        }

        private async void Init()
        {
            try
            {
                ConfirmCommand = CoinsCheckOutPage.ConfirmCommand;
                PackName = CoinsCheckOutPage.CoinPackOfferRef.PackName;
                // Awaited before any price field is set, so if this call fails, all those fields
                // keep their defaults after the catch logs it.
                var user = await UserServices.GetUserAsync(false);
                Price = CoinsCheckOutPage.CoinPackOfferRef.PackPriceDT;
                TotalCoins = CoinsCheckOutPage.CoinPackOfferRef.TotalCoin;
                FullName = user.FirstName + " " + user.LastName;
                // Only the first address is shown, and the text falls back to "State, City" when
                // FullAddress is blank. If the user has no address, address is null and the next
                // line throws into the catch, leaving the later fields unset.
                var address = user.Addresses.FirstOrDefault();
                FullAddress = !string.IsNullOrWhiteSpace(address.FullAddress) ? address.FullAddress : address.State + ", " + address.City;
                PhoneNumber = user.PhoneNumber;
                // The pack is shown as valid for one year starting now, in UTC.
                StartDate = DateTime.UtcNow;
                EndDate = DateTime.UtcNow.AddYears(1);
                // Tax is 19% of the price itself and PriceHT is the rest. A price of 100 gives Tax
                // 19 and PriceHT 81.
                Tax = price * 0.19;
                PriceHT = Price - Tax;
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, "CoinPackOffer_ViewModel", "Init");
            }
        }
    }
}

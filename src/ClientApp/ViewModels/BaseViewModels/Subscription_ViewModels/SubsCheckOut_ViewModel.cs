/*
 * Fills the read-only checkout summary for a chosen subscription pack. It reads the pack, a
 * confirm command and the cheapest pack from static members of SubsCheckOutPage, so those must be
 * set before the view model is created. It loads the current user for name, address and phone, and
 * derives dates, tax and price figures. Init runs synchronously up to its first await, so it sets
 * ConfirmCommand to the page's command before the constructor replaces it with a wrapper that
 * first closes the modal and then runs that same page command.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.SubscriptionPages;
using System;
using System.Linq;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.Subscription_ViewModels
{
    public class SubsCheckOut_ViewModel : BaseViewModel
    {
        #region Public Members
        string packName;
        public string PackName
        {
            get => packName;
            set
            {
                SetProperty(ref packName, value);
            }
        }

        double price;
        public double Price
        {
            get => price;
            set
            {
                SetProperty(ref price, value);
            }
        }

        double discountedPrice;
        public double DiscountedPrice
        {
            get => discountedPrice;
            set
            {
                SetProperty(ref discountedPrice, value);
            }
        }

        bool isDiscount;
        public bool IsDiscount
        {
            get => isDiscount;
            set
            {
                SetProperty(ref isDiscount, value);
            }
        }

        double originalPrice;
        public double OriginalPrice
        {
            get => originalPrice;
            set
            {
                SetProperty(ref originalPrice, value);
            }
        }

        double priceHT;
        public double PriceHT
        {
            get => priceHT;
            set
            {
                SetProperty(ref priceHT, value);
            }
        }

        double tax;
        public double Tax
        {
            get => tax;
            set
            {
                SetProperty(ref tax, value);
            }
        }

        int totalCoins;
        public int TotalCoins
        {
            get => totalCoins;
            set
            {
                SetProperty(ref totalCoins, value);
            }
        }

        string fullName;
        public string FullName
        {
            get => fullName;
            set
            {
                SetProperty(ref fullName, value);
            }
        }

        string fullAddress;
        public string FullAddress
        {
            get => fullAddress;
            set
            {
                SetProperty(ref fullAddress, value);
            }
        }

        string phoneNumber;
        public string PhoneNumber
        {
            get => phoneNumber;
            set
            {
                SetProperty(ref phoneNumber, value);
            }
        }

        DateTime startDate;
        public DateTime StartDate
        {
            get => startDate;
            set
            {
                SetProperty(ref startDate, value);
            }
        }

        DateTime endDate;
        public DateTime EndDate
        {
            get => endDate;
            set
            {
                SetProperty(ref endDate, value);
            }
        }

        int remainingDays;
        public int RemainingDays
        {
            get => remainingDays;
            set
            {
                SetProperty(ref remainingDays, value);
            }
        }

        private Command confirmCommand;
        public Command ConfirmCommand
        {
            get => confirmCommand;
            set
            {
                SetProperty(ref confirmCommand, value);
            }
        }
        #endregion

        #region Constructor
        public SubsCheckOut_ViewModel()
        {
            Init(); 

            // Closes the checkout modal first and only then runs the page command, so that command
            // starts with the modal already gone.
            ConfirmCommand = new Command(async () =>
            {
                await App.Current.MainPage.Navigation.PopModalAsync();
                SubsCheckOutPage.ConfirmCommand.Execute(null);
            });
        }
        #endregion

        #region Private Methods
        async void Init()
        {
            try
            {
                ConfirmCommand = SubsCheckOutPage.ConfirmCommand;
                PackName = SubsCheckOutPage.SubsPackOfferRef.PackName;
                // Everything above this await runs inside the constructor; the remaining
                // assignments may finish after the constructor has returned.
                var user = await UserServices.GetUserAsync();
                Price = SubsCheckOutPage.SubsPackOfferRef.PriceDTPerMonth;
                FullName = user.FirstName + " " + user.LastName;
                // Uses the first saved address. With no address, FirstOrDefault yields null and
                // the next line throws; the catch logs it and leaves every property from here on
                // at its default.
                var address = user.Addresses.FirstOrDefault();
                // Falls back to "State, City" when FullAddress is null, empty or whitespace.
                FullAddress = !string.IsNullOrWhiteSpace(address.FullAddress) ? address.FullAddress : address.State + ", " + address.City;
                PhoneNumber = user.PhoneNumber;
                StartDate = DateTime.UtcNow;
                EndDate = DateTime.UtcNow.AddMonths(SubsCheckOutPage.SubsPackOfferRef.PackPeriodPerMonth);
                // Whole days between now and the end date; a one-month pack gives 28 to 31
                // depending on the month.
                RemainingDays = (EndDate - StartDate).Days;
                // Tax is 19% of Price and PriceHT is the remainder, e.g. Price 100 gives Tax 19
                // and PriceHT 81.
                Tax = Price * 0.19;
                PriceHT = Price - Tax;
                // What the chosen period would cost at the cheapest pack's monthly rate, e.g. a
                // monthly rate of 10 over a 6-month pack gives 60.
                OriginalPrice = (SubsCheckOutPage.LowestPrice.PriceDTPerMonth * SubsCheckOutPage.SubsPackOfferRef.PackPeriodPerMonth);
                DiscountedPrice = OriginalPrice - DiscountedPrice;
                // True when the chosen pack's monthly price is above the cheapest pack's monthly
                // price; when the chosen pack is the cheapest one, both values are equal and this
                // is false.
                IsDiscount = Price > SubsCheckOutPage.LowestPrice.PriceDTPerMonth;
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, "CoinPackOffer_ViewModel", "Init");
            }
        }
        #endregion
    }
}

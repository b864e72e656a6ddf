/*
 * Shows a subscription checkout page whose constructor stores the offer, confirm command and
 * lowest-price item in static properties, so every instance shares whatever values were passed
 * last.
 */
using Bridario.MobileApp.Client.ClientApp.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.SubscriptionPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubsCheckOutPage : ContentPage
    {
        public static Core.DTOs.SubscriptionDTO.GetSubscriptionOfferResponse SubsPackOfferRef { get; set; }
        public static Command ConfirmCommand { get; set; }

        public static GetSubscriptionOfferItem LowestPrice { get; set; }

        public SubsCheckOutPage(
            Core.DTOs.SubscriptionDTO.GetSubscriptionOfferResponse subsPackOffer,
            Command confirmCommand,
            GetSubscriptionOfferItem lowestPrice
            )
        {
            // These are set before InitializeComponent, so anything the page's markup reads from
            // these statics while loading sees this page's values.
            SubsPackOfferRef = subsPackOffer;
            ConfirmCommand = confirmCommand;
            LowestPrice = lowestPrice;
            InitializeComponent();

        }

    }
}

/*
 * Checkout page for a coin pack offer that stores the offer and its confirm command in static
 * properties, then builds its markup.
 */
using Bridario.MobileApp.Client.ClientApp.Services;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.WalletDTO;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.Wallet_Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CoinsCheckOutPage : ContentPage
    {
        /// <summary>
        /// Static, so all instances share one value and each new page overwrites it.
        /// </summary>
        public static GetCoinPackOfferResponse CoinPackOfferRef { get; set; }
        public static Command ConfirmCommand { get; set; }
        public CoinsCheckOutPage(GetCoinPackOfferResponse coinPackOffer, Command confirmCommand)
        {
            // Assigned before InitializeComponent so anything the markup reads during
            // initialization sees this page's offer and command.
            CoinPackOfferRef = coinPackOffer;
            ConfirmCommand = confirmCommand;
            InitializeComponent();
        }
    }
}

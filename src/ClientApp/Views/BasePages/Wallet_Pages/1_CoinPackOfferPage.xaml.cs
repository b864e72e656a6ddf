/*
 * Page that, when built, publishes itself and its packs stack layout through static properties so
 * other code can reach them, and can also store a command for after a successful payment.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.WalletViewModels;
using Plugin.FirebasePushNotification;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.Wallet_Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class CoinPackOfferPage : ContentPage
    {
        /// <summary>
        /// Static, so it always points to the most recently constructed page's layout.
        /// </summary>
        public static StackLayout PacksStack { get; set; }
        public static ContentPage InstancePage { get; set; }

        /// <summary>
        /// The parameterless constructor leaves any earlier value in place.
        /// </summary>
        public static Command AfterSuccessPaymentCommandRef { get; set; }

        public CoinPackOfferPage()
        {
            InitializeComponent();
            InstancePage = this;
            // Must follow InitializeComponent, because the packsStack field is only filled in
            // there.
            PacksStack = packsStack;
        }

        public CoinPackOfferPage(Command afterSuccessPaymentCommand)
        {
            InitializeComponent();
            InstancePage = this;
            PacksStack = packsStack;
            AfterSuccessPaymentCommandRef = afterSuccessPaymentCommand;
        }
    }
}

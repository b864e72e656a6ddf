/*
 * Compiled-XAML Xamarin.Forms page that takes a pay-coin response at construction and stores it in
 * a static property.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls.Buttons;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.WalletDTO;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using AppToolKit = Bridario.MobileApp.Client.AppToolKit;


namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.Wallet_Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentCoinPage : ContentPage
    {
        /// <summary>
        /// Static, so every instance shares one value, and constructing another page overwrites it.
        /// </summary>
        public static PayCoinResponse PayCoinRes { get; set; }
        public PaymentCoinPage(PayCoinResponse res)
        {
            // Assigned before InitializeComponent, so the value is already set while the XAML
            // components are built.
            PayCoinRes = res;
            InitializeComponent();
        }
    }
}

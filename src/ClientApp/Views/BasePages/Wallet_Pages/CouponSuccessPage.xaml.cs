/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time; it adds no
 * logic.
 */
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.Wallet_Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CouponSuccessPage : ContentPage
    {
        public CouponSuccessPage()
        {
            // Builds the XAML-declared controls, so it must run before any code uses the page's
            // named elements.
            InitializeComponent();
            
            
        }
    }
}

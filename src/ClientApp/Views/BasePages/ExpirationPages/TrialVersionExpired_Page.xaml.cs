/*
 * Code-behind for a Xamarin.Forms page that builds its compiled XAML layout when constructed and
 * has the app's global services restyle the status bar every time the page appears.
 */
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.Expiration_ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Bridario.MobileApp.Client.AppToolKit.Services;
using AppServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.ExpirationPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrialVersionExpired_Page : ContentPage
    {
        public TrialVersionExpired_Page()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Because this runs on every appearance, the status bar is restyled again when the
            // user comes back to this page.
            AppServices.GlobalServices.SetStatusBarThemeColor("BackgroundColor", true);

        }
    }
}

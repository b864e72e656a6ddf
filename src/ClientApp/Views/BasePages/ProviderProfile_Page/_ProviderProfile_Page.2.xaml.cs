/*
 * Builds a Xamarin.Forms content page whose layout comes from XAML compiled at build time, so its
 * controls exist once the constructor returns.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls.Buttons;
using Bridario.MobileApp.Client.AppToolKit.Controls.TextsViews;
using Bridario.MobileApp.Client.AppToolKit.GenericServices;
using Bridario.MobileApp.Client.AppToolKit.GenericServices.AlertMessages;
using Bridario.MobileApp.Client.AppToolKit.GenericServices.Connectivity;
using Bridario.MobileApp.Client.AppToolKit.Theming;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProviderProfile_ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProviderProfile_Page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProviderProfile_Page : ContentPage
    {
        /// <summary>
        /// InitializeComponent builds the visual tree from the XAML markup, so named controls are
        /// unset until it has run.
        /// </summary>
        public ProviderProfile_Page() => InitializeComponent();
    }
}

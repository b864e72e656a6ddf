/*
 * Hosts the home screen's tabs. Construction builds the XAML layout, binds a new
 * HomeTabbedViewModel and publishes the instance through a static property. Each time the page
 * appears, it repaints the status bar with the app's ThemeColor resource.
 */
using Bridario.MobileApp.Client.AppToolKit.Services;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
using TabbedPage = Xamarin.Forms.TabbedPage;
using TabbedPageAndrDroid = Xamarin.Forms.PlatformConfiguration.AndroidSpecific.TabbedPage;
using AndroidToolbarPlacement = Xamarin.Forms.PlatformConfiguration.AndroidSpecific.ToolbarPlacement;
using AppServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeTabbedPage : TabbedPage
    {
        public static TabbedPage Current { get; set; }

        public HomeTabbedPage()
        {
            InitializeComponent();
            BindingContext = new HomeTabbedViewModel();
            // The most recently constructed page replaces any earlier one, so other code reaches
            // these tabs through Current.
            Current = this;
        }

        protected override void OnAppearing()
        {
            Application.Current.Resources.TryGetValue("ThemeColor", out var themeColor);
            // The cast requires the ThemeColor resource to hold a Xamarin.Forms Color, which is
            // then passed on as a hex string.
            var color = (Color) themeColor;
            AppServices.GlobalServices.SetStatusBarColor(color.ToHex(), false);
            base.OnAppearing();
        }
    }
}

/*
 * Shows the provider's tabbed home screen with a fresh view model, exposes the latest instance
 * statically, and sets the status bar to the theme color whenever the page appears.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProviderHomeTabbedPage : TabbedPage
    {
        public static TabbedPage Current { get; set; }

        public ProviderHomeTabbedPage()
        {
            InitializeComponent();
            BindingContext = new ProviderHomeTabbedViewModel();
            // Each construction overwrites this, so it refers to the most recently created page.
            Current = this;
        }

        protected override void OnAppearing()
        {
            App.Current.Resources.TryGetValue("ThemeColor", out object primaryResource);
            GlobalServices.SetStatusBarColor(((Color) primaryResource).ToHex(), true);
            base.OnAppearing();
        }
    }
}

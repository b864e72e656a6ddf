/*
 * Flyout page that, once constructed, exposes its XAML-declared profile header view through a
 * static property for other code.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageFlyout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePageFlyout : ContentPage
    {
        public static ProfileHeaderView ProfileHeader { get; set; }
        public HomePageFlyout()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which assigns the named profileHeader field; each
            // new page instance replaces the shared reference.
            ProfileHeader = profileHeader;
        }
    }
}

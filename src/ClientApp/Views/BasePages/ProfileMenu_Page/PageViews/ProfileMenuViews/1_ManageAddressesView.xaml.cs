/*
 * Code-behind for a Xamarin.Forms content view whose XAML is compiled at build time, holding no
 * logic beyond loading that markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels.ProfileMenuViewModels;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.ProfileMenuViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManageAddressesView : ContentView
    {
        public ManageAddressesView()
        {
            // Builds the controls declared in the XAML; anything touching named elements must run
            // after this.
            InitializeComponent();
        }
    }
}

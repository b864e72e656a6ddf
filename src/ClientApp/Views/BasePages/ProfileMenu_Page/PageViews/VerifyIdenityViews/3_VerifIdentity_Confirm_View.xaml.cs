/*
 * Code-behind for a Xamarin.Forms content view that holds no logic of its own beyond loading its
 * compiled XAML layout.
 */
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels.VerifyIdenityViewModels;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.VerifyIdenityViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerifIdentity_Confirm_View : Xamarin.Forms.ContentView
    {
        public VerifIdentity_Confirm_View()
        {
            // Builds the controls declared in the paired XAML; without this call the view shows
            // nothing.
            InitializeComponent();
        }
    }
}

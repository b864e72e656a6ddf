/*
 * Code-behind for a reusable XAML content view with no logic of its own beyond loading its layout,
 * which the XamlCompilation attribute compiles ahead of time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Media.Abstractions;

using Bridario.MobileApp.Client.ClientApp.Services;
using Bridario.MobileApp.Client.ClientApp.Models;
using Xamarin.Essentials;
using Xamarin.CommunityToolkit.UI.Views;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels.VerifyIdenityViewModels;
using Bridario.MobileApp.Client.AppToolKit.Controls;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.VerifyIdenityViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerifIdentity_Main_View : ContentView
    {
        public VerifIdentity_Main_View()
        {
            // Builds the child elements declared in the matching XAML file; code touching named
            // elements must run after this call, or they are still null.
            InitializeComponent();
        }
    }
}

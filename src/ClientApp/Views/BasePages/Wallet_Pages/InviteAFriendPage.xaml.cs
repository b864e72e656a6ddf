/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time; it adds no behavior.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.Wallet_Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InviteAFriendPage : ContentPage
    {
        public InviteAFriendPage()
        {
            // Builds the controls declared in XAML, so named elements stay null before this call.
            InitializeComponent();
        }
    }
}

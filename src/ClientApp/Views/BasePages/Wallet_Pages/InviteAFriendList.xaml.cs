/*
 * Code-behind for a compiled XAML page whose layout comes entirely from its markup.
 */
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.WalletViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.Wallet_Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InviteAFriendList : ContentPage
    {
        public InviteAFriendList()
        {
            // Builds the controls declared in XAML; named elements are null until this call
            // returns.
            InitializeComponent();
        }
    }
}

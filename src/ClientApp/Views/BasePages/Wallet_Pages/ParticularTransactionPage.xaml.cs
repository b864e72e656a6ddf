/*
 * Xamarin.Forms page code-behind whose constructor loads the page's XAML layout, compiled ahead of
 * time.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.Wallet_Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ParticularTransactionPage : ContentPage
    {
        public ParticularTransactionPage()
        {
            // Builds the controls declared in XAML; named elements stay null until this call
            // returns.
            InitializeComponent();
        }
    }
}

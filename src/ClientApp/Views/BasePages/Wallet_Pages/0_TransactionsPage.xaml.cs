/*
 * Xamarin.Forms page that reapplies the themed status bar color whenever it appears, and asks its
 * view model for more items once its scroll view is scrolled near the bottom. The load goes
 * through a command stored statically on TransactionsPageViewModel, and any error during the check
 * is reported to tracking instead of propagating.
 */
namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.Wallet_Pages
{
    using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
    using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.WalletViewModels;
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransactionsPage : ContentPage
    {
        public TransactionsPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            GlobalServices.SetStatusBarThemeColor("ThemeColor", true);
        }

        private void ProvideScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {
            ScrollView view = sender as ScrollView;

            try
            {
                // The remaining distance below the viewport is tested, e.g. content 1000, viewport
                // 600, ScrollY 375 leaves 25, which is 30 or less, so more items load; every
                // scroll event inside that band executes the command again.
                if (view.ContentSize.Height - view.Height - e.ScrollY <= 30)
                {
                    TransactionsPageViewModel.ProviderMoreCommandRef.Execute(null);
                }
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, "SouqBridarioPage", "provierScrollView_Scrolled");
            }
        }
    }
}

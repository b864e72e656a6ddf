/*
 * Xamarin.Forms view that publishes its boost-provider container and screen loader through static
 * properties so other code can reach them. It also asks the provider view model for more entries
 * when the user scrolls near the bottom.
 */
using System;
using Bridario.MobileApp.Client.AppToolKit.Controls;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProviderPerCategoryViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProviderPerCategory_Page.TabbedPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IndependentProvider_Page : ContentView
    {
        public static StackLayout BoostProviderContainerRef { get; set; }

        public static ScreenLoader ScreenLoaderRef { get; set; }

        public IndependentProvider_Page()
        {
            InitializeComponent();

            // Each new instance overwrites both static references, so they point at the most
            // recently constructed page.
            BoostProviderContainerRef = boostProviderContainer;
            ScreenLoaderRef = screenLoader;
        }
        private void provierScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {
            var scrollView = sender as ScrollView;

            try
            {
                // Remaining distance below the viewport, for example 1000 content height minus 600
                // view height minus 380 scrolled gives 20. That is within 30, so the command runs,
                // and it runs again on each scroll event inside that band.
                if (scrollView.ContentSize.Height - scrollView.Height - e.ScrollY <= 30)
                {
                    IndependentProviderViewModel.ProviderMoreCommandRef.Execute(null);
                }
            }
            catch (Exception ex)
            {
                // Failures are reported to tracking and not rethrown, so scrolling continues.
                TrackServices.TrackException(ex, "SearchProvider_Page", "provierScrollView_Scrolled");
            }
        }
    }
}

/*
 * Shows the provider search tab and asks the view model to load more providers when the scroll
 * view nears its bottom, publishing its list container through a static property.
 */
using System;
using Bridario.MobileApp.Client.AppToolKit.Controls.ListView.RepeaterView;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.Search_ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.Search_Page.TabbedPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchProvider_Page : ContentPage
    {
        public SearchProvider_Page()
        {
            InitializeComponent();
            // Each new page instance overwrites this static reference with its own container.
            ProviderListContainerRef = providerListContainer;
        }

        async void provierScrollView_Scrolled(System.Object sender, Xamarin.Forms.ScrolledEventArgs e)
        {
            var senderView = sender as ScrollView;
            
            try
            {
                // The remaining distance is content height minus viewport height minus offset. For
                // example, 1000 − 600 − 375 = 25, which is within 30, so more providers are
                // requested.
                if ((senderView.ContentSize.Height - senderView.Height) - e.ScrollY <= 30)
                {
                    // This runs on every scroll event inside the threshold, not once per arrival
                    // at the bottom.
                    SearchProvider_ViewModel.ProviderMoreCommandRef.Execute(null);
                }
            }
            catch (Exception ex)
            {
                // An exception escaping an async void handler cannot reach a caller, so it is
                // reported here instead.
                AppServices.TrackServices.TrackException(ex: ex, exceptionClass: nameof(SearchProvider_Page), exceptionMethod: nameof(provierScrollView_Scrolled));
            }
        }
        
        public static StackLayout ProviderListContainerRef
        {
            get;
            set;            
        }
    }
}

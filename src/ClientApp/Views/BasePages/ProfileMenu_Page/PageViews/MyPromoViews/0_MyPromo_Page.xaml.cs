/*
 * Code-behind for a promo view that exposes its XAML stack layout through a static property and,
 * when its scroll view nears the bottom, runs a static load-more command on the view model,
 * sending any exception to tracking.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.MyPromoViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyPromo_Page : ContentView
    {
        public static StackLayout PromoStack { get; set; }

        public MyPromo_Page()
        {
            InitializeComponent();

            // Each new instance overwrites this static reference with its own layout.
            PromoStack = promoStack;
        }
        private void ProvideScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {
            ScrollView view = sender as ScrollView;

            try
            {
                // Remaining distance is content height minus viewport height minus offset, so 1000
                // - 600 - 380 = 20 is within 30 and triggers the command.
                if (view.ContentSize.Height - view.Height - e.ScrollY <= 30)
                {
                    ViewModels.BaseViewModels.ProfileMenuViewModels.MyPromoViewModels.MyPromo_ViewModel.ProviderMoreCommandRef.Execute(null);
                }
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, "SearchProvider_Page", "provierScrollView_Scrolled");
            }

        }
    }
}

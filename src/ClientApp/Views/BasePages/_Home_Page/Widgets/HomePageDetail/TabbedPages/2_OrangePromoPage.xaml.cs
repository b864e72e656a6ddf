/*
 * Exposes this promo tab's two stack layouts through static properties and, when its scroll view
 * nears the bottom, runs the view model's shared ProviderMoreCommandRef.
 */
using System;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels._HomePageViewModels.Widgets_ViewModels.HomePageDetail_ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail.TabbedPages
{    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrangePromoPage : Xamarin.Forms.ContentView
    {
        public static Xamarin.Forms.StackLayout PromoStack { get; set; }
        public static Xamarin.Forms.StackLayout SelectedCatStack { get; set; }
        public static Command HideHeaderCommand { get; set; }
        public OrangePromoPage()
        {
            InitializeComponent();
            // Each new instance overwrites these statics, so they refer to the most recently
            // constructed view's layouts.
            SelectedCatStack = selectedCatStack;
            PromoStack = promoStack;
        }
        private void ProvideScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {
            var view = sender as ScrollView;
            try
            {
                // Remaining distance below the viewport: content 1000, height 600 and ScrollY 375
                // leave 25, which is within 30 and runs the command on every such scroll event.
                if (view.ContentSize.Height - view.Height - e.ScrollY <= 30)
                {
                    OrangePromoViewModel.ProviderMoreCommandRef.Execute(null);
                }
            }
            catch (Exception ex)
            {
                // Errors, including a sender that is not a ScrollView, are reported to tracking
                // rather than rethrown.
                TrackServices.TrackException(ex, "SouqBridarioPage", "provierScrollView_Scrolled");
            }
        }
    }
}

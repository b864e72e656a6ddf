/*
 * Shows a stack of announces inside a scroll view, publishes that stack through a static property,
 * and runs the view model's static load-more command when scrolling comes within 30 units of the
 * bottom.
 */
using System;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels.MyAnnouncesViewModels;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels.MyPromoViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.MyAnnouncesViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyClientDemands_Page : ContentView
    {
        public static StackLayout AnnounceStack { get; set; }

        public MyClientDemands_Page()
        {
            InitializeComponent();
            // Each new page overwrites the shared reference, so it always points to the most
            // recently built page's stack.
            AnnounceStack = annonceStack;
        }

        private void ProvideScrollView_Scrolled(object sender,ScrolledEventArgs e)
        {
            var provideScrollView = sender as ScrollView;
            try
            {
                // Remaining distance below the viewport, e.g. content 1000, viewport 600, ScrollY
                // 375 gives 25, which triggers loading; this runs on every scroll event within
                // range.
                if (provideScrollView.ContentSize.Height - provideScrollView.Height - e.ScrollY <= 30)
                {
                    MyClientDemands_ViewModel.ProviderMoreCommandRef.Execute(null);
                }
            }
            catch (Exception exception)
            {
                // Exceptions from the check or the command are reported to tracking and not
                // rethrown.
                TrackServices.TrackException(exception, "SearchProvider_Page", "provierScrollView_Scrolled");
            }
        }
    }
}

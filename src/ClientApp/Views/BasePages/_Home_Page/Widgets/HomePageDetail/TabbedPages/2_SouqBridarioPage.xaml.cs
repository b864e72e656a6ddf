/*
 * Hosts a page whose header row can be collapsed, and requests more providers when its scroll view
 * nears the bottom. Static properties let other code reach the stacks and the hide-header command
 * without a reference to the page.
 */
using System;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels._HomePageViewModels.Widgets_ViewModels.HomePageDetail_ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail.TabbedPages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SouqBridarioPage : ContentView
	{
		/// <summary>
		/// Each constructor overwrites these statics, so they always point at the most recently
		/// built instance.
		/// </summary>
		public static StackLayout PromoStack { get; set; }
		public static StackLayout SelectedCatStack { get; set; }

		public static Command HideHeaderCommand { get; set; }

		public SouqBridarioPage()
		{
			InitializeComponent();
            SelectedCatStack = selectedCatStack;
            PromoStack = promoStack;

            HideHeaderCommand = new Command(() => 
            {
                rowDef.Height = 0;
                headerFrame.IsVisible = false;
            });
        }


        public SouqBridarioPage(bool hasNavigationBar)
        {
            InitializeComponent();
            SelectedCatStack = selectedCatStack;
            PromoStack = promoStack;

            HideHeaderCommand = new Command(HideHeader);

            // The header starts collapsed when a navigation bar is present.
            if (hasNavigationBar) HideHeader();
        }



        void ProvideScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {
            var scrollView = sender as ScrollView;
            try
            {
                // Example: content 1000, viewport 600, ScrollY 380 gives 20, which is within 30 of
                // the end, so more providers are requested.
                if ((scrollView.ContentSize.Height - scrollView.Height) - e.ScrollY <= 30)
                {
                    SouqBridario_ViewModel.ProviderMoreCommandRef.Execute(null);
                }
            }
            catch (Exception ex)
            {
                AppServices.TrackServices.TrackException(ex, nameof(SouqBridarioPage), "provierScrollView_Scrolled");
            }
        }

        void HideHeader()
        {
            // Setting the row height to zero lets the remaining rows take the header's space.
            rowDef.Height = 0;
            headerFrame.IsVisible = false;
        }

    }
}

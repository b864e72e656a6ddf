/*
 * Code-behind for the notifications page. The constructor loads the XAML, publishes the bottom
 * sheet through a static property and starts a delayed refresh through the view model's static
 * command. Scrolling near the end of the list asks the view model for more items. The status bar
 * takes the theme color while the page is shown and gets its earlier color back when the page is
 * hidden.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls;
using Bridario.MobileApp.Client.AppToolKit.Services;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.Notification_ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.Notification_Page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationPage : ContentPage
    {
        public NotificationPage()
        {
            InitializeComponent();
            // Init is not awaited, so the constructor goes on to set BottomSheetRef while Init is
            // still waiting.
            Init();
            BottomSheetRef = bottomSheet;
        }

        async void Init()
        {
            // Because of this wait, the refresh command runs only after the constructor has
            // returned and BottomSheetRef is set.
            await Task.Delay(100);
            NotificationViewModel.StartRefreshingNotifCommandRef.Execute(null);
        }

        //Declares the static property for reference to the page's BottomSheet
        public static BottomSheet BottomSheetRef { get; set; }

        #region Scrolled event

        void notifScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {
            // If the sender is not a ScrollView, scroll is null and the catch block below records
            // the exception.
            var scroll = sender as ScrollView;

            try
            {
                // Remaining distance to the bottom. For example, content 1000, view 600 and
                // ScrollY 375 give 25, so more items load. The command fires on every scroll event
                // inside this 30-unit band.
                if ((scroll.ContentSize.Height - scroll.Height) - e.ScrollY <= 30)
                {
                    NotificationViewModel.ProvideMoreCommandRef.Execute(null);
                }
            }
            catch (Exception ex)
            {
                AppServices.TrackServices.TrackException(ex, "NotificationPage", "provierScrollView_Scrolled");
            }
        }

        #endregion

        #region Methods

        protected override void OnAppearing()
        {
            AppServices.GlobalServices.SetStatusBarThemeColor("ThemeColor", true);
            base.OnAppearing();
            
        }

        protected override void OnDisappearing()
        {
            // Undoes the color change made in OnAppearing.
            AppServices.GlobalServices.ReturnLastStatusBarColor();
            base.OnDisappearing();            
        }

        #endregion
    }
}

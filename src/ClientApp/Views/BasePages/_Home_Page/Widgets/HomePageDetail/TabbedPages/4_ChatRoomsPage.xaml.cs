/*
 * Chat rooms tab view that, once built, publishes a static command which re-runs InitName on its
 * no-result view, reporting any failure to tracking instead of throwing it.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls.ListView.ListItem.ChatRoomItem;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels._HomePageViewModels.Widgets_ViewModels.HomePageDetail_ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail.TabbedPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatRoomsPage : ContentView
    {
        /// <summary>
        /// Static and reassigned by every constructor call, so it only refreshes the most recently
        /// created instance's no-result view.
        /// </summary>
        public static Command RefreshNoResultViewCommand { get; set; }

        public ChatRoomsPage()
        {
            InitializeComponent();

            RefreshNoResultViewCommand = new Command(
                execute: () =>
                {
                    //Method will execute
                    try
                    {
                        noResultView.InitName();
                    }
                    catch (Exception e)
                    {
                        // Errors are logged with the page and command names and not rethrown, so
                        // Execute never propagates them.
                        TrackServices.TrackException(e, "ChatRoomsPage", "RefreshNoResultViewCommand");
                    }
                });

        }
    }
}

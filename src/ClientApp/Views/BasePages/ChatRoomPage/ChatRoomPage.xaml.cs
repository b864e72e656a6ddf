/*
 * Code-behind for a chat room screen that hands the given chat room to its view model and wires
 * user gestures to view-model commands and button animations. The constructor publishes a static
 * command that scrolls the message list to its bottom anchor. When the page disappears, it leaves
 * the chat and then refreshes cached messages, but only if the view model allows leaving.
 * Scrolling near the top asks for older messages. Exceptions in the handlers are reported through
 * the tracking service.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ChatRoom_ViewModels;
using Bridario.MobileApp.Client.Core.DTOs.ChatDTOs;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.ChatRoomPage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatRoomPage : ContentPage
    {
        /// <summary>
        /// Static, so each new page overwrites it; invoking it scrolls the most recently
        /// constructed page.
        /// </summary>
        public static Command ScrollToEndCommend { get; set; }
        public ChatRoomPage(GetChatRoomsResponse chatRoom)
        {
            InitializeComponent();
            // Passes the chat room received by the page to the view model's init command.
            ChatRoom_ViewModel.InitCommand.Execute(chatRoom);


            ScrollToEndCommend = new Command((v) =>
            {
                ScrollToEnd();
            });

        }

        protected override void OnAppearing()
        {
            // Sets the status bar to the theme colour each time the page is shown.
            AppServices.GlobalServices.SetStatusBarThemeColor("ThemeColor", true);
            
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // The cached-message refresh runs only after leaving the chat, and both are skipped
            // when leaving is disabled.
            if (ChatRoom_ViewModel.IsLeavingEnable)
            {
                ChatRoom_ViewModel.LeaveChatCommand.Execute(null);
                ChatRoom_ViewModel.RefreshCachedMsgsCommand.Execute(null);

            }

        }
        private async void MessageEditor_Focused(object sender, FocusEventArgs e)
        {
        }

        private void MessageEditor_Unfocused(object sender, FocusEventArgs e)
        {
        }

        private void ShowMore_Tapped(object sender, EventArgs e)
        {
            // Tapping "show more" hides that button and reveals the location-sharing and camera
            // buttons.
            InitShowMoreButton(false);
            InitOtherButtons(true);
        }


        private void PageContainer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Removes focus from the message editor when the page background is tapped.
                msgEditor.Unfocus();
            }
            catch (Exception exception)
            {
                AppServices.TrackServices.TrackException(exception, nameof(ChatRoomPage), nameof(PageContainer_Tapped));
            }
        }

        private void MessagesScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {
            try
            {
                // Within 30 units of the top, for example at ScrollY 25 but not 31, more messages
                // are requested. This fires on every scroll event inside that band.
                if (e.ScrollY <= 30)
                {
                    ChatRoom_ViewModel.ProviderMoreMsgsCommand.Execute(null);
                }
            }
            catch (Exception exception)
            {
                AppServices.TrackServices.TrackException(exception, nameof(ChatRoomPage), nameof(MessagesScrollView_Scrolled));
            }
        }

        async void InitShowMoreButton(bool isShowAnimation)
        {
            try
            {
                // When showing, the button is made visible first so that its 250 ms fade to full
                // opacity can be seen.
                if (isShowAnimation)
                {
                    showMoreButton.IsVisible = true;
                    await showMoreButton.FadeTo(1, 250);
                }
                else
                {
                    showMoreButton.FadeTo(0, 250);
                    showMoreButton.IsVisible = false;
                }
            }
            catch (Exception exception)
            {
                AppServices.TrackServices.TrackException(exception, nameof(ChatRoomPage), nameof(InitShowMoreButton));
            }
        }

        async void InitOtherButtons(bool isShowAnimation)
        {
            try
            {
                if (isShowAnimation)
                {
                    shareLocalisationButton.IsVisible = true;
                    openCameraButton.IsVisible = true;
                    shareLocalisationButton.FadeTo(1, 250);
                    openCameraButton.FadeTo(1, 250);
                }
                else
                {
                    shareLocalisationButton.FadeTo(0, 250);
                    openCameraButton.FadeTo(0, 250);
                    shareLocalisationButton.IsVisible = false;
                    openCameraButton.IsVisible = false;
                }
            }
            catch (Exception exception)
            {
                AppServices.TrackServices.TrackException(exception, nameof(ChatRoomPage), nameof(InitOtherButtons));
            }
        }

        async void ScrollToEnd()
        {
            try
            {
                // Jumps without animation so that the bottomMsgs element sits at the end of the
                // visible area.
                await msgsScrollView.ScrollToAsync(bottomMsgs, ScrollToPosition.End, false);
            }
            catch (Exception exception)
            {
                AppServices.TrackServices.TrackException(exception, GetType().Name, nameof(ScrollToEnd));
            }
        }
    }
}

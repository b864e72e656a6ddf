/*
 * Builds a row of the chat list when ChatRoom is set. It shows the participant who is not the
 * current user and a preview of the last message chosen by its type. The date is a time for today
 * and a day and month otherwise. An unread dot is shown alongside a bold preview. A tap passes the
 * room itself, not the row, to Command.
 */
using System;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.Core.DTOs.ChatDTOs;
using Bridario.MobileApp.Client.Infrastructure.Socket.Chat.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.ListView.ListItem.ChatRoomItem
{
    /// <summary>
    /// Row of the chat room list: the other participant, the last message and its time. A tap
    /// runs Command with the room (the page's command takes a GetChatRoomsResponse).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatRoomItem : ContentView
    {
        #region Properties

        public static readonly BindableProperty ChatRoomProperty =
            BindableProperty.Create(nameof(ChatRoom), typeof(GetChatRoomsResponse), typeof(ChatRoomItem), null);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(Command), typeof(ChatRoomItem), null);

        #endregion

        #region Constructor

        public ChatRoomItem()
        {
            InitializeComponent();
        }

        #endregion

        #region Public

        public GetChatRoomsResponse ChatRoom
        {
            get => (GetChatRoomsResponse)GetValue(ChatRoomProperty);
            set => SetValue(ChatRoomProperty, value);
        }

        public Command Command
        {
            get => (Command)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        #endregion

        #region Override Function

        protected override void OnPropertyChanged(string propertyName = null)
        {
            try
            {
                base.OnPropertyChanged(propertyName);

                if (propertyName == ChatRoomProperty.PropertyName)
                {
                    InitChatRoom();
                }
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(ChatRoomItem), nameof(OnPropertyChanged));
            }
        }

        #endregion

        #region Private Function

        private void InitChatRoom()
        {
            if (ChatRoom == null)
                return;

            // The row shows whichever participant is not the current user.
            bool isUser1Me = ChatRoom.User1Id == AppConfigCurrentUser.CurrentUser?.Id;
            // If User1Id matches the current user, User2 is shown. Otherwise User1 is shown,
            // including when there is no current user.
            userImage.Source = isUser1Me ? ChatRoom.User2Picture : ChatRoom.User1Picture;
            userNameLabel.Text = isUser1Me ? ChatRoom.User2Name : ChatRoom.User1Name;

            // An empty conversation has no last message, so the row shows a blank preview and the
            // room's creation date instead.
            if (ChatRoom.IsConversationEmpty)
            {
                lastMessageLabel.Text = string.Empty;
                dateLabel.Text = ChatRoom.CreatedDate.ToLocalTime().ToString("d MMM");
            }
            else
            {
                switch (ChatRoom.LastMessageContentType)
                {
                    case MessageType.Image:
                        // Image and location messages have no readable text, so a localized label
                        // stands in for them.
                        lastMessageLabel.Text = LanguageServices.Instance.Resources["Gallery"];
                        break;
                    case MessageType.Localisation:
                        lastMessageLabel.Text = LanguageServices.Instance.Resources["Current_position"];
                        break;
                    default:
                        lastMessageLabel.Text = GlobalServices.FilterCurseWords(ChatRoom.LastMessage);
                        break;
                }

                var date = ChatRoom.LastMessageDateTime.ToLocalTime();
                // DateTime.Today is local, which is why the time is converted first. A message
                // sent today shows "HH:mm"; any other day shows "d MMM".
                dateLabel.Text = date.Date == DateTime.Today ? date.ToString("HH:mm") : date.ToString("d MMM");
            }

            // An empty conversation never shows the dot, even when IsReaded is false.
            unreadDot.IsVisible = !ChatRoom.IsReaded && !ChatRoom.IsConversationEmpty;
            // The preview is bold exactly when the dot is visible, so the two always agree.
            lastMessageLabel.FontFamily = unreadDot.IsVisible ? "Poppins_Bold" : "Poppins_Regular";
        }

        private void ChatRoom_Tapped(object sender, EventArgs e)
        {
            // CanExecute and Execute both receive ChatRoom, which is null if the row is tapped
            // before it is set.
            if (Command != null && Command.CanExecute(ChatRoom))
                Command.Execute(ChatRoom);
        }

        #endregion
    }
}

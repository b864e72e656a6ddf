/*
 * Lays out one chat message whenever Message is set. Comparing SenderId with the current user
 * picks the side, the margin, the bubble colour and the text colours. It then shows exactly one of
 * three content views, chosen by ContentType, and the send time. All three views are hidden first,
 * so a reused item never keeps the previous message's content visible.
 */
using System;
using System.IO;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.Core.DTOs.ChatDTOs;
using Bridario.MobileApp.Client.Infrastructure.Socket.Chat.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.ListView.ListItem.ChatMessageItem
{
    /// <summary>
    /// One message of a chat room: the current user's messages sit on the right on the primary
    /// colour, the other side's on the left on the card colour. Text, image (bytes) and location
    /// ("lat lon") messages are shown.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatMessageItem : ContentView
    {
        public static readonly BindableProperty MessageProperty =
            BindableProperty.Create(nameof(Message), typeof(GetMessageResponse), typeof(ChatMessageItem), null);

        public ChatMessageItem()
        {
            InitializeComponent();
        }

        public GetMessageResponse Message
        {
            get => (GetMessageResponse)GetValue(MessageProperty);
            set => SetValue(MessageProperty, value);
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            try
            {
                base.OnPropertyChanged(propertyName);

                if (propertyName == MessageProperty.PropertyName)
                {
                    InitMessage();
                }
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(ChatMessageItem), nameof(OnPropertyChanged));
            }
        }

        private void InitMessage()
        {
            if (Message == null)
                return;

            bool isMine = Message.SenderId == AppConfigCurrentUser.CurrentUser?.Id;

            bubble.HorizontalOptions = isMine ? LayoutOptions.End : LayoutOptions.Start;
            // The 50-unit margin on the opposite side keeps every bubble from spanning the full
            // width.
            bubble.Margin = isMine ? new Thickness(50, 0, 0, 0) : new Thickness(0, 0, 50, 0);
            bubble.SetDynamicResource(BackgroundColorProperty, isMine ? "PrimaryColor" : "ThemeColor");

            // The one text colour key is shared by the message, location and time labels so they
            // match the bubble.
            var textColorKey = isMine ? "SecondaryTextColor" : "ActiveTextColor";
            messageLabel.SetDynamicResource(Label.TextColorProperty, textColorKey);
            locationLabel.SetDynamicResource(Label.TextColorProperty, textColorKey);
            timeLabel.SetDynamicResource(Label.TextColorProperty, textColorKey);

            messageImage.IsVisible = false;
            locationStack.IsVisible = false;
            messageLabel.IsVisible = false;

            switch (Message.ContentType)
            {
                case MessageType.Image:
                    // An image message with null bytes shows no content, only the time.
                    if (Message.Image != null)
                    {
                        // The array is captured in a local, and the factory opens a new
                        // MemoryStream each time the source loads. A stream can only be read once,
                        // so each load needs a fresh one.
                        var bytes = Message.Image;
                        messageImage.Source = ImageSource.FromStream(() => new MemoryStream(bytes));
                        messageImage.IsVisible = true;
                    }
                    break;
                case MessageType.Localisation:
                    // Location content is shown as it arrives, without the curse-word filter that
                    // text messages get.
                    locationLabel.Text = Message.Content;
                    locationStack.IsVisible = true;
                    break;
                default:
                    // Text messages, and any other content type, land here.
                    messageLabel.Text = GlobalServices.FilterCurseWords(Message.Content);
                    messageLabel.IsVisible = true;
                    break;
            }

            // The time is converted to local time and then printed on a 24-hour clock.
            timeLabel.Text = Message.SendedDateTime.ToLocalTime().ToString("HH:mm");
        }
    }
}

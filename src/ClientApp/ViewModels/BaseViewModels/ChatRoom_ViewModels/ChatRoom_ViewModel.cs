/*
 * Runs a one-to-one chat screen over a shared socket chat controller. The static InitCommand
 * starts Init with a room: it loads the current user, takes the other participant as receiver,
 * connects and joins the room, and loads cached messages sorted by send time. Text and image
 * events from the controller are appended to MessagesList on the main thread.
 * ProviderMoreMsgsCommand inserts older pages at the top, and LeaveChatCommand detaches the
 * handlers and disconnects. Sending, joining and leaving all use _chatController, which is only
 * set once Init has reached InitChatConnection, so Init must run first.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ChatDTOs;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider;
using Bridario.MobileApp.Client.Infrastructure.Socket.Chat.Models;
using Bridario.MobileApp.Client.Infrastructure.Socket.Chat.Controllers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Bridario.MobileApp.Client.Infrastructure.Cache.Models;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.ClientApp.Services.MessagingServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels._HomePageViewModels.Widgets_ViewModels.HomePageDetail_ViewModels;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ChatRoomPage;
using Bridario.MobileApp.Client.AppToolKit.Services.DataServices;
using System.IO;
using System.Collections.ObjectModel;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ChatRoom_ViewModels
{
    public class ChatRoom_ViewModel : BaseViewModel
    {
        #region Fields

        /// <summary>
        /// Holds messages in ascending send time. Init replaces it whole, socket events append to
        /// it and ProviderMoreMsgs prepends to it; it stays null until Init assigns it.
        /// </summary>
        private ObservableCollection<GetMessageResponse> _messagesList;
        private bool _isRefreshProvideMessageEnable;

        private string _receiverName;
        private string _receiverPicture;
        private string _receiverPhoneNumber;
        private string _message;
        private bool _isProviderMoreRunning;
        private bool _isCallButtonVisible;

        private Command _refreshCommend;
        private Command _callProviderCommend;
        private Command _sendImageCommend;
        private Command _sendLocalisationCommend;
        private Command _sendMessageCommend;
        private Command _getProviderProfileCommend;

        #endregion

        #region Static Properties

        /// <summary>
        /// These static commands are reassigned by every constructor call, so they always reach the
        /// most recently created instance.
        /// </summary>
        public static Command InitCommand { get; set; }
        public static Command LeaveChatCommand { get; set; }

        /// <summary>
        /// Starts true, is set false while an image or map bottom sheet is open, and is set back
        /// true when that sheet's callback finishes or fails.
        /// </summary>
        public static bool IsLeavingEnable { get; set; } = true;
        public static Command RefreshCachedMsgsCommand { get; set; }
        public static Command ProviderMoreMsgsCommand { get; set; }

        #endregion

        #region Properties

        public ImageSource PickedImage { get; private set; }

        /// <summary>
        /// Set to the shared ChatController.Instance in InitChatConnection; because the instance is
        /// shared, the event handlers stay attached to it until LeaveChatRoomAsync removes them.
        /// </summary>
        public ChatController _chatController { get; set; }
        /// <summary>
        /// Paging state comes from the messaging service results. ProviderMoreMsgs fetches only
        /// while TotalMessagesPages exceeds LastMessagePage; for example, once the service returns
        /// LastPage 3 with TotalPages 3, further calls do nothing.
        /// </summary>
        private int LastMessagePage { get; set; }
        private int TotalMessagesPages { get; set; }
        private Guid ChatRoomId { get; set; }

        /// <summary>
        /// The other participant in the room, chosen in Init; it is used as RecverId on every
        /// outgoing message and as the target of the profile and call actions.
        /// </summary>
        private Guid ReceiverId { get; set; }
        private Guid UserId { get; set; }
        private string UserName { get; set; }
        #endregion

        #region Constructor

        public ChatRoom_ViewModel()
        {
            InitCommand = new Command<GetChatRoomsResponse>(chatRoom => Init(chatRoom));
            LeaveChatCommand = new Command(async () => await LeaveChatRoomAsync());

            RefreshCachedMsgsCommand = new Command(RefreshCachedMsgs);
            ProviderMoreMsgsCommand = new Command(ProviderMoreMsgs);
            CallProviderCommend = new Command(CallProviderAsync);
            // Opens an image picker sheet. The picker's callback shows the picked image, closes
            // the sheet, copies the picked file into a byte array and sends it.
            SendImageCommend = new Command<BottomSheet>(async (BottomSheet bottomSheet) =>
            {
                try
                {
                    IsLeavingEnable = false;
                    bottomSheet.CardColor = GlobalServices.DynamicColor("ThemeColor");
                    await bottomSheet.OpenSheetAsync(Dimensions.BOTTOM_SHEET_SIZE_OVER_SMALL, new PickImageView(async s =>
                    {
                        try
                        {
                            // The stream factory calls s.GetStream() each time the image is read,
                            // so the preview opens its own stream independently of the copy below.
                            PickedImage = ImageSource.FromStream(() => s.GetStream());
                            await bottomSheet.CloseSheetAsync(true);
                            if (s != null)
                            {
                                // The whole file is buffered in memory because
                                // SendImageMessageAsync takes a byte array.
                                MemoryStream ms = new MemoryStream();
                                s.GetStream().CopyTo(ms);
                                await SendImageMessageAsync(ms.ToArray());
                                ms.ToString();
                            }
                            IsLeavingEnable = true;
                        }
                        catch (Exception ex)
                        {
                            // SendImageMessageAsync tracks its own errors, so this handler sees
                            // failures from reading the stream or closing the sheet.
                            IsLeavingEnable = true;
                            await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_wrong_stroing_img"], InfoType.Error);
                            TrackServices.TrackException(ex, nameof(ChatRoom_ViewModel), "New PickImageView Action");
                        }
                    }), true);

                }
                catch (Exception ex)
                {
                    IsLeavingEnable = true;
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                    TrackServices.TrackException(ex, nameof(ChatRoom_ViewModel), nameof(SendImageCommend));
                }
            });
            // Opens a full-size map sheet; the address chosen there is sent as a location message,
            // then the sheet is closed.
            SendLocalisationCommend = new Command<BottomSheet>(async (BottomSheet bottomSheet) =>
            {
                try
                {
                    IsLeavingEnable = false;
                    bottomSheet.CardColor = GlobalServices.DynamicColor("BackgroundColor");
                    await bottomSheet.OpenSheetAsync(Dimensions.BOTTOM_SHEET_SIZE_FULL_SIZE, new MapView(MapViewType.EditeAddress, async (address) =>
                    {
                        try
                        {
                            // The message is sent before the sheet closes;
                            // SendLocalisationMessageAsync sends nothing for a null address.
                            await SendLocalisationMessageAsync(address);
                            await bottomSheet.CloseSheetAsync(true);
                            IsLeavingEnable = true;
                        }
                        catch (Exception ex)
                        {
                            IsLeavingEnable = true;
                            await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                            TrackServices.TrackException(ex, nameof(ChatRoom_ViewModel), $"{nameof(SendLocalisationCommend)} --> New MapView Action");
                        }
                    }, true), true);
                }
                catch (Exception ex)
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                    TrackServices.TrackException(ex, nameof(ChatRoom_ViewModel), nameof(SendLocalisationCommend));

                }
            });
            SendMessageCommend = new Command(async () => await SendTextMessageAsync());
            GetProviderProfileCommend = new Command(GetProviderProfile);
        }

        #endregion

        #region Properties

        public ObservableCollection<GetMessageResponse> MessagesList
        {
            get => _messagesList;
            set => SetProperty(ref _messagesList, value);
        }
        public bool IsRefreshProvideMessageEnable
        {
            get => _isRefreshProvideMessageEnable;
            set => SetProperty(ref _isRefreshProvideMessageEnable, value);
        }

        public string ReceiverName
        {
            get => _receiverName;
            set => SetProperty(ref _receiverName, value);
        }
        public string ReceiverPicture
        {
            get => _receiverPicture;
            set => SetProperty(ref _receiverPicture, value);
        }
        public string ReceiverPhoneNumber
        {
            get => _receiverPhoneNumber;
            set => SetProperty(ref _receiverPhoneNumber, value);
        }
        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }
        /// <summary>
        /// True while Init loads the first messages or ProviderMoreMsgs fetches an older page.
        /// </summary>
        public bool IsProviderMoreRunning
        {
            get => _isProviderMoreRunning;
            set => SetProperty(ref _isProviderMoreRunning, value);
        }
        /// <summary>
        /// Set only by SetReceiverInfo: true when the receiver has a non-null phone number.
        /// </summary>
        public bool IsCallButtonVisible
        {
            get => _isCallButtonVisible;
            set => SetProperty(ref _isCallButtonVisible, value);
        }

        public Command RefreshCommend
        {
            get => _refreshCommend;
            set => SetProperty(ref _refreshCommend, value);
        }
        public Command CallProviderCommend
        {
            get => _callProviderCommend;
            set => SetProperty(ref _callProviderCommend, value);
        }
        public Command SendImageCommend
        {
            get => _sendImageCommend;
            set => SetProperty(ref _sendImageCommend, value);
        }
        public Command SendLocalisationCommend
        {
            get => _sendLocalisationCommend;
            set => SetProperty(ref _sendLocalisationCommend, value);
        }
        public Command SendMessageCommend
        {
            get => _sendMessageCommend;
            set => SetProperty(ref _sendMessageCommend, value);
        }
        public Command GetProviderProfileCommend
        {
            get => _getProviderProfileCommend;
            set => SetProperty(ref _getProviderProfileCommend, value);
        }

        #endregion

        #region Events
        /// <summary>
        /// Both handlers are attached in InitChatConnection; the local methods they call marshal
        /// onto the main thread before touching MessagesList.
        /// </summary>
        private void OnReceivedTextMessageEvent(object sender, ChatTextMessage chatMsg)
           => SendTextMessageInLocal(chatMsg);

        private void OnReceivedImageMessageEvent(object sender, ChatImageMessage chatMsg)
           => SendImageMessageInLocal(chatMsg);

        #endregion

        #region Methods
        /// <summary>
        /// Runs its whole body on the main thread and returns without waiting; errors are tracked
        /// and shown as a toast inside the lambda, and IsBusy is cleared on every path.
        /// </summary>
        private void Init(GetChatRoomsResponse chatRoom)
        {
            MainThread.InvokeOnMainThreadAsync(async () =>
            {
                try
                {
                    IsProviderMoreRunning = true;
                    IsBusy = true;
                    // Set first because both the socket join and the message load below depend on
                    // it.
                    ChatRoomId = chatRoom.Id;
                    var user = await UserServices.GetUserAsync();
                    if (user != null)
                    {
                        UserId = user.Id;
                        UserName = $"{user.FirstName} {user.LastName}";
                        // The room stores two participants, and whichever is not the current user
                        // becomes the receiver. For example, when User1Id equals the user's Id,
                        // User2's id, name, picture and phone are used.
                        if (chatRoom.User1Id == user.Id)
                            SetReceiverInfo(chatRoom.User2Id, chatRoom.User2Name, chatRoom.User2Picture, chatRoom.User2PhoneNumber);
                        else
                            SetReceiverInfo(chatRoom.User1Id, chatRoom.User1Name, chatRoom.User1Picture, chatRoom.User1PhoneNumber);

                        // InitSocketConnection is async void and is not awaited, so connecting and
                        // joining run alongside the cached message load below.
                        InitSocketConnection();
                        // The returned TotalPages and LastPage seed the paging state that
                        // ProviderMoreMsgs continues from.
                        LastCachedListItem<GetMessageResponse> messages = await MessagingService.GetMessagesPerChatRoomIdAsync(chatRoom.Id);
                        TotalMessagesPages = messages.TotalPages;
                        LastMessagePage = messages.LastPage;
                        // Sorted ascending so the newest message is last, which is where the
                        // scroll below lands.
                        MessagesList = new ObservableCollection<GetMessageResponse>(messages.List.OrderBy(msg => msg.SendedDateTime));
                        ChatRoomPage.ScrollToEndCommend?.Execute(false);
                        IsProviderMoreRunning = false;
                        // Marks the room as read through the rooms page's static command, if that
                        // command has been set.
                        ChatRoomsPage_ViewModel.ReadChatRoomCommand?.Execute(chatRoom);
                    }
                    else
                        await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);

                    IsBusy = false;
                }
                catch (Exception ex)
                {
                    IsProviderMoreRunning = false;
                    IsBusy = false;
                    TrackServices.TrackException(ex, nameof(ChatRoom_ViewModel), nameof(Init));
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                }
            });
        }
        /// <summary>
        /// Joining waits for the connection because JoinChatRoomAsync uses the controller that
        /// InitChatConnection connects.
        /// </summary>
        private async void InitSocketConnection()
        {
            await InitChatConnection();
            JoinChatRoomAsync();
        }
        private void SetReceiverInfo(Guid receiverId, string receiverName, string receiverPicture, string receiverPhoneNumber)
        {
            ReceiverId = receiverId;
            ReceiverName = receiverName;
            ReceiverPicture = receiverPicture;
            ReceiverPhoneNumber = receiverPhoneNumber;
            // Only null hides the call button; an empty string still shows it.
            IsCallButtonVisible = receiverPhoneNumber != null;
        }
        /// <summary>
        /// Requests page 0 for the current room through the same service call that ProviderMoreMsgs
        /// uses; failures are only tracked.
        /// </summary>
        private async void RefreshCachedMsgs()
        {
            try
            {
                await MessagingService.ProviderMoreMessagesPerChatRoomIdAsync(ChatRoomId, 0);

            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(ChatRoom_ViewModel), nameof(RefreshCachedMsgsCommand));

            }
        }
        private async void ProviderMoreMsgs()
        {
            try
            {
                // IsBusy is shared with Init and CallProviderAsync, so a request made while either
                // of them is running is dropped rather than queued.
                if (TotalMessagesPages > LastMessagePage && !IsBusy)
                {
                    IsBusy = true;
                    IsProviderMoreRunning = true;
                    // The current LastMessagePage is passed as the page argument, and the returned
                    // LastPage and TotalPages replace the stored ones.
                    var messages = await MessagingService.ProviderMoreMessagesPerChatRoomIdAsync(ChatRoomId, LastMessagePage);
                    LastMessagePage = messages.LastPage;
                    TotalMessagesPages = messages.TotalPages;
                    // The fetched older page goes in newest first, each at the top, so it ends up
                    // above the shown messages in date order.
                    foreach (var msg in messages.List.OrderBy(msg => msg.SendedDateTime).Reverse())
                    {
                        // Example: when the list starts at 10:00 and the fetched page holds 09:00
                        // and 09:05, 09:05 is inserted first and then 09:00, giving 09:00, 09:05,
                        // 10:00.
                        MessagesList.Insert(0, msg);
                    }
                    IsProviderMoreRunning = false;
                    IsBusy = false;
                }

            }
            catch (Exception ex)
            {
                IsProviderMoreRunning = false;
                IsBusy = false;
                TrackServices.TrackException(ex, nameof(ChatRoom_ViewModel), "ProviderMoreMsgs");

            }
        }
        /// <summary>
        /// Resets the shared controller through Init and clears IsConnected before awaiting
        /// ConnectAsync; the receive handlers are attached only after the connection completes.
        /// </summary>
        private async Task InitChatConnection()
        {
            _chatController = ChatController.Instance;
            _chatController.Init();
            _chatController.IsConnected = false;
            await _chatController.ConnectAsync();
            // Handlers are attached after the connection; LeaveChatRoomAsync detaches them.
            _chatController.OnReceivedTextMessage += OnReceivedTextMessageEvent;
            _chatController.OnReceivedImageMessage += OnReceivedImageMessageEvent;
        }
        /// <summary>
        /// Joins the room with the current ChatRoomId and UserId; as an async void method, its
        /// failures are caught and tracked here because no caller can observe them.
        /// </summary>
        public async void JoinChatRoomAsync()
        {
            try
            {
                await _chatController.JoinChannelAsync(ChatRoomId, UserId);
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(ChatRoom_ViewModel), nameof(JoinChatRoomAsync));
            }
        }
        /// <summary>
        /// The handlers are removed before disconnecting, so this instance stops receiving messages
        /// from the shared controller even if the disconnect fails.
        /// </summary>
        public async Task LeaveChatRoomAsync()
        {
            try
            {
                _chatController.OnReceivedTextMessage -= OnReceivedTextMessageEvent;
                _chatController.OnReceivedImageMessage -= OnReceivedImageMessageEvent;
                await _chatController.DisconnectAsync();
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(ChatRoom_ViewModel), nameof(LeaveChatRoomAsync));
            }
        }

        public async Task SendTextMessageAsync()
        {
            try
            {
                // Empty or whitespace-only input sends nothing and leaves Message unchanged.
                if (!string.IsNullOrEmpty(Message) && !string.IsNullOrWhiteSpace(Message))
                {
                    // The trimmed text is written back before sending, and Message is cleared only
                    // after the send completes, so a failed send leaves the trimmed text in place.
                    Message = Message.Trim();
                    await _chatController.SendTextMessageAsync(
                        ChatRoomId,
                        new ChatTextMessage() { Content = Message.Trim(), ContentType = MessageType.Text, RecverId = ReceiverId, SendedDateTime = DateTime.UtcNow, SenderId = UserId, SenderName = UserName }
                        );
                    Message = string.Empty;
                }
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(ChatRoom_ViewModel), "SendMessageAsync");
            }
        }
        /// <summary>
        /// A location travels on the text channel with ContentType Localisation; its content is
        /// latitude and longitude joined by one space, for example "48.85 2.35".
        /// </summary>
        public async Task SendLocalisationMessageAsync(Address address)
        {
            try
            {
                if (address != null)
                    await _chatController.SendTextMessageAsync(
                       ChatRoomId,
                       new ChatTextMessage() { Content = string.Format("{0} {1}", address.Latitude, address.Longitude), ContentType = MessageType.Localisation, RecverId = ReceiverId, SendedDateTime = DateTime.UtcNow, SenderId = UserId, SenderName = UserName }
                       );
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(ChatRoom_ViewModel), "SendMessageAsync");
            }
        }
        /// <summary>
        /// The raw image bytes become the message content, with ContentType Image; the sender,
        /// receiver and UTC timestamp fields are filled as for text messages.
        /// </summary>
        public async Task SendImageMessageAsync(byte[] image)
        {
            try
            {
                var w = image.Length;
                if (image != null)
                    await _chatController.SendImageMessageAsync(
                       ChatRoomId,
                       new ChatImageMessage() { Content = image, ContentType = MessageType.Image, RecverId = ReceiverId, SendedDateTime = DateTime.UtcNow, SenderId = UserId, SenderName = UserName }
                     );
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(ChatRoom_ViewModel), "SendMessageAsync");
            }
        }
        /// <summary>
        /// Copies the received message's content, type, sender, receiver and time into a
        /// GetMessageResponse, then appends it on the main thread and scrolls with true, where Init
        /// passes false.
        /// </summary>
        private void SendTextMessageInLocal(ChatTextMessage chatMsg)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    MessagesList.Add(new GetMessageResponse()
                    {
                        Content = chatMsg.Content,
                        ContentType = chatMsg.ContentType,
                        RecverId = chatMsg.RecverId,
                        SenderId = chatMsg.SenderId,
                        SendedDateTime = chatMsg.SendedDateTime
                    });
                    ChatRoomPage.ScrollToEndCommend.Execute(true);
                }
                catch (Exception ex)
                {
                    TrackServices.TrackException(ex, nameof(ChatRoom_ViewModel), "SendMessageInLocal");
                }
            });
        }

        /// <summary>
        /// Like the text variant, but the bytes go into Image instead of Content.
        /// </summary>
        private void SendImageMessageInLocal(ChatImageMessage chatMsg)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    MessagesList.Add(new GetMessageResponse()
                    {
                        Image = chatMsg.Content,
                        ContentType = chatMsg.ContentType,
                        RecverId = chatMsg.RecverId,
                        SenderId = chatMsg.SenderId,
                        SendedDateTime = chatMsg.SendedDateTime
                    });
                    ChatRoomPage.ScrollToEndCommend.Execute(true);
                }
                catch (Exception ex)
                {
                    TrackServices.TrackException(ex, nameof(ChatRoom_ViewModel), "SendMessageInLocal");
                }
            });
        }

        /// <summary>
        /// IsRunning is set only while the profile navigation is in progress and is cleared again
        /// on both success and failure.
        /// </summary>
        private async void GetProviderProfile()
        {
            try
            {
                IsRunning = true;
                await ProviderServices.GoToProviderProfileAsync(ReceiverId, null);
                IsRunning = false;
            }
            catch (Exception ex)
            {
                IsRunning = false;
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                TrackServices.TrackException(ex, nameof(ChatRoom_ViewModel), nameof(GetProviderProfile));
            }
        }
        /// <summary>
        /// Guarded by IsBusy against repeated taps. Dialing is attempted first; on
        /// FeatureNotSupportedException the number is copied to the clipboard and a warning toast
        /// is shown, and failures of that fallback are swallowed.
        /// </summary>
        private async void CallProviderAsync()
        {
            try
            {
                if (ReceiverPhoneNumber != null && !IsBusy)
                {
                    IsBusy = true;
                    try
                    {
                        PhoneDialer.Open(ReceiverPhoneNumber);
                    }
                    catch (FeatureNotSupportedException ex)
                    {
                        _ = ex;
                        try
                        {
                            await Clipboard.SetTextAsync(ReceiverPhoneNumber);
                            await ToastServices.DisplayToastAsync(Resources["phone_number_copied"], InfoType.Warrning);
                        }
                        catch (Exception)
                        {

                        }
                    }
                    // The call is recorded after either the dial or the clipboard fallback, with
                    // the current user as caller, the receiver as callee and a UTC time.
                    var user = await UserServices.GetUserAsync();
                    await UserServices.PostCallAsync(new PostCallRequest() { CallDate = DateTime.UtcNow, CalledByWhoId = user.Id, CalledWhoUserId = ReceiverId }, ReceiverPhoneNumber, ReceiverPicture);
                    IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                TrackServices.TrackException(ex, nameof(ChatRoom_ViewModel), nameof(CallProviderCommend));
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
            }
        }
        #endregion
    }
}

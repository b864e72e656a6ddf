/*
 * Drives the chat list screen. It loads the user's chat rooms and the recently called users from
 * the messaging and user services into bindable collections, and it handles opening rooms and
 * marking them read. The loaders are async void and are not awaited, so the constructor and
 * refresh return before the lists fill. Opening a room clears its IsReaded flag and pushes
 * ChatRoomPage. The static ReadChatRoomCommand then marks a room read, first on the server and
 * then in the list, where a replace notification redraws the row.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.ClientApp.Services.MessagingServices;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ChatRoomPage;
using Bridario.MobileApp.Client.Core.DTOs.ChatDTOs;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using static Bridario.MobileApp.Client.AppToolKit.Services.AppServices.LanguageServices;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels._HomePageViewModels.Widgets_ViewModels.HomePageDetail_ViewModels
{
    public class ChatRoomsPage_ViewModel : BaseViewModel
    {
        private Command refreshCommand;
        private ObservableCollection<GetChatRoomsResponse> chatRoomList;
        private ObservableCollection<GetCalledByCallsResponse> recentlyCalledList;
        private bool isRecentlyCalledListVisible;
        private bool isEmpty;
        private Command getChatRoomPageCommand;
        /// <summary>
        /// Static, so each new instance of this view model replaces it, and callers reach the most
        /// recently built one and its ChatRoomList.
        /// </summary>
        public static Command ReadChatRoomCommand { get; set; }

        public ChatRoomsPage_ViewModel()
        {
            // Shown by default until InitRecentlyCalledProvider finishes and sets it from the
            // loaded count.
            IsRecentlyCalledListVisible = true;
            // Neither loader is awaited. The first call forces a refresh, while the second passes
            // the default false on to the user service.
            InitChatRooms(true);
            InitRecentlyCalledProvider();

            RefreshCommand = new Command(() =>
            {
                try
                {
                    InitChatRooms(true);
                    InitRecentlyCalledProvider(true);
                }
                catch (Exception ex)
                {
                    TrackServices.TrackException(ex, nameof(ChatRoomsPage_ViewModel), "RefreshCommand");
                }
            });
            GetChatRoomPageCommand = new Command<GetChatRoomsResponse>(async (chatRoom) =>
            {
                try
                {
                    // IsBusy makes taps that arrive while the push is still in progress do
                    // nothing, so only one page is opened.
                    if (!IsBusy)
                    {
                        IsRunning = true;
                        IsBusy = true;
                        // Clearing the flag lets a later ReadChatRoomCommand on this same object
                        // pass its guard and call the server.
                        chatRoom.IsReaded = false;
                        await Application.Current.MainPage.Navigation.PushAsync(new Views.BasePages.ChatRoomPage.ChatRoomPage(chatRoom));
                        TrackServices.TrackEvent($"opening chatroom {chatRoom.Id}", nameof(ChatRoomsPage_ViewModel), "GetChatRoomPageCommand", true);

                        IsBusy = false;
                        IsRunning = false;
                    }
                }
                catch (Exception ex)
                {
                    IsRunning = false;
                    IsBusy = false;
                    TrackServices.TrackException(ex, nameof(ChatRoomsPage_ViewModel), "GetChatRoomPageCommand");
                    await ToastServices.DisplayToastAsync(Instance.Resources["something_goes_wrong"], AppToolKit.Enums.InfoType.Error);
                }
            });
            ReadChatRoomCommand = new Command<GetChatRoomsResponse>(async (chatRoom) =>
            {
                try
                {
                    // Only unread rooms reach the server. ReadChatRoom swallows its own errors, so
                    // ReadChatRoomLocally still marks the room even when the server call fails.
                    if (!chatRoom.IsReaded)
                    {
                        await ReadChatRoom(chatRoom);
                        ReadChatRoomLocally(chatRoom);
                    }
                }
                catch (Exception ex)
                {
                    TrackServices.TrackException(ex, nameof(ChatRoomsPage_ViewModel), "ReadChatRoomCommand");
                }
            });
        }

        public Command RefreshCommand { get => refreshCommand; set => SetProperty(ref refreshCommand, value); }
        public ObservableCollection<GetChatRoomsResponse> ChatRoomList { get => chatRoomList; set => SetProperty(ref chatRoomList, value); }
        public ObservableCollection<GetCalledByCallsResponse> RecentlyCalledList { get => recentlyCalledList; set => SetProperty(ref recentlyCalledList, value); }
        public bool IsRecentlyCalledListVisible { get => isRecentlyCalledListVisible; set => SetProperty(ref isRecentlyCalledListVisible, value); }
        public bool IsEmpty { get => isEmpty; set => SetProperty(ref isEmpty, value); }
        public Command GetChatRoomPageCommand { get => getChatRoomPageCommand; set => SetProperty(ref getChatRoomPageCommand, value); }

        /// <summary>
        /// Empties the current list before fetching, so nothing is shown while loading. A null or
        /// empty result sets IsEmpty and leaves the cleared list in place. Otherwise a new
        /// collection replaces the property so the binding picks it up. Errors are tracked and only
        /// reset IsRefreshing.
        /// </summary>
        private async void InitChatRooms(bool forceRefresh = false)
        {
            try
            {
                IsRefreshing = true;
                ChatRoomList?.Clear();
                IEnumerable<GetChatRoomsResponse> messages = await MessagingService.GetAllChatRoomsByUserIdAsync(forceRefresh);

                if (messages != null)
                {
                    IsEmpty = messages.Count() == 0;
                    if (!IsEmpty)
                        ChatRoomList = new ObservableCollection<GetChatRoomsResponse>(messages);
                }
                else
                {
                    IsEmpty = true;
                }

                IsRefreshing = false;
            }
            catch (Exception ex)
            {
                IsRefreshing = false;
                TrackServices.TrackException(ex, nameof(ChatRoomsPage_ViewModel), "InitChatRooms");
            }
        }
        /// <summary>
        /// If the service returns null, building the collection throws. The catch tracks it,
        /// leaving the list cleared and the visibility flag as it was.
        /// </summary>
        public async void InitRecentlyCalledProvider(bool forceRefresh = false)
        {
            try
            {
                RecentlyCalledList?.Clear();
                List<GetCalledByCallsResponse> Called_UsersList = await UserServices.GetRecentCalledAsync(forceRefresh);
                RecentlyCalledList = new ObservableCollection<GetCalledByCallsResponse>(Called_UsersList);

                // Example: three entries give true and zero entries give false.
                IsRecentlyCalledListVisible = RecentlyCalledList == null || RecentlyCalledList.Count <= 0 ? false : true;
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(ChatRoomsPage_ViewModel), "InitRecentlyCalledProvider");
            }
        }
        private void ReadChatRoomLocally(GetChatRoomsResponse chatRoom)
        {
            try
            {
                if (!chatRoom.IsReaded)
                {
                    // If the room is not in the list, IndexOf gives -1 and the indexer below
                    // throws, after IsReaded has already been set to true on the object.
                    int currentIndex = chatRoomList.IndexOf(chatRoom);
                    chatRoom.IsReaded = true;
                    // Assigning the same item back raises a Replace change on the
                    // ObservableCollection, which makes bound views redraw that row.
                    ChatRoomList[currentIndex] = chatRoom;
                }
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(ChatRoomsPage_ViewModel), "ReadChatRoomLocally");
            }
        }
        /// <summary>
        /// Checks IsReaded again so a direct call also skips rooms already read. Exceptions are
        /// tracked and not rethrown, so the caller cannot tell success from failure.
        /// </summary>
        private async Task ReadChatRoom(GetChatRoomsResponse chatRoom)
        {
            try
            {
                if (!chatRoom.IsReaded)
                {
                    await MessagingService.ReadMessageAsync(chatRoom.Id);
                }
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(ChatRoomsPage_ViewModel), "ReadChatRoom");
            }
        }
    }
}

/*
 * Fetches chat rooms and paged chat messages through MessagingController and keeps them in the
 * local cache so that screens can read them without a network call. Rooms are stored as one
 * collection under DataTableName.ChatRooms. Messages are stored under
 * DataTableName.ChatRoomMessages as a list holding one CollectionItemCached entry per room id,
 * which records that room's merged messages, last loaded page and total page count. Refreshing the
 * room list clears the whole message table. Every public method catches exceptions, reports them
 * through TrackServices and returns null, or nothing for ReadMessageAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ProfanityFilter.Interfaces;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.Core.DTOs.ChatDTOs;
using Bridario.MobileApp.Client.Infrastructure.API.Controllers.MessagingControllers;
using Bridario.MobileApp.Client.Infrastructure.API.Models;
using Bridario.MobileApp.Client.Infrastructure.Cache;
using Bridario.MobileApp.Client.Infrastructure.Cache.Models;
using Bridario.MobileApp.Client.Infrastructure.Cache.Services;
using Bridario.MobileApp.Client.Shared.Models;

namespace Bridario.MobileApp.Client.ClientApp.Services.MessagingServices
{
    using GlobalServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices.GlobalServices;
    public static class MessagingService
    {
        #region Methods

        /// <summary>
        /// Serves the cached room list unless forceRefresh is set or nothing is cached. Otherwise
        /// it requests the current user's rooms. It returns null when the network is closed, the
        /// user id is Guid.Empty, the response is missing or not 200, or an exception occurs.
        /// </summary>
        public static async Task<IEnumerable<GetChatRoomsResponse>> GetAllChatRoomsByUserIdAsync(bool forceRefresh = false)
        {
            try
            {
                if (!forceRefresh)
                {
                    var data = await CacheServices<IEnumerable<GetChatRoomsResponse>>
                           .GetDataAsync(DataTableName.ChatRooms);
                    if (data != null)
                        return data;
                }

                if (await GlobalServices.IsNetworkAccessOpen(true))
                {
                    var currentUser = await UserServices.GetUserAsync(false);
                    // An empty user id skips the request, and the method falls through to return
                    // null.
                    if (currentUser.Id != Guid.Empty)
                    {
                        var res = await MessagingController.GetAllChatRoomsByUserIdAsync(currentUser.Id);

                        if (res != null && res.Status.Code == 200)
                        {
                            // Casting through object compiles whatever the controller's static
                            // return type is. A response of any other runtime type throws
                            // InvalidCastException, which the catch turns into null.
                            var resObj = (GlobalResponse<IEnumerable<GetChatRoomsResponse>>)(object)res;

                            await CacheServices<object>.PostDataAsync(resObj.Object, DataTableName.ChatRooms);
                            // Dropping every room's cached messages here means the next
                            // GetMessagesPerChatRoomIdAsync call for any room reloads page 1 from
                            // the server.
                            await CacheServices<object>.RemoveDataAsync(DataTableName.ChatRoomMessages);

                            return resObj.Object;
                        }
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(MessagingService), nameof(GetAllChatRoomsByUserIdAsync));
                return null;
            }
        }

        /// <summary>
        /// On a cache hit this returns the room's full merged list, sorted by SendedDateTime, with
        /// its stored LastPage and TotalPages. On a miss it loads page 1, and that path returns
        /// only the fetched page.
        /// </summary>
        public static async Task<LastCachedListItem<GetMessageResponse>> GetMessagesPerChatRoomIdAsync(Guid chatRoomId)
        {
            try
            {
                var collectionItems = await CacheServices<List<CollectionItemCached<GetMessageResponse>>>
                    .GetDataAsync(DataTableName.ChatRoomMessages);
                if (collectionItems != null)
                {
                    var data = collectionItems.FirstOrDefault(ch => ch.Id == chatRoomId);

                    if (data != null)
                        return new LastCachedListItem<GetMessageResponse>
                        {
                            LastPage = data.LastPage,
                            TotalPages = data.TotalPages,
                            List = data.List
                        };
                }

                // Reached when the message table is absent or has no entry for this room.
                return await ReturnGetMessages(chatRoomId, 1);
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(MessagingService), nameof(GetMessagesPerChatRoomIdAsync));
                return null;
            }
        }

        public static async Task<LastCachedListItem<GetMessageResponse>> ProviderMoreMessagesPerChatRoomIdAsync(Guid chatRoomId, int lastPage)
        {
            try
            {
                // The caller passes the last page it already holds, so the pre-increment asks for
                // the next one: lastPage 2 requests page 3.
                return await ReturnGetMessages(chatRoomId, ++lastPage);
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(MessagingService), nameof(ProviderMoreMessagesPerChatRoomIdAsync));
                return null;
            }
        }

        /// <summary>
        /// Loads one page for a room, merges it into the room's cached entry and returns only that
        /// page. It returns null when offline, on a missing or non-200 response, or after an
        /// exception.
        /// </summary>
        private static async Task<LastCachedListItem<GetMessageResponse>> ReturnGetMessages(Guid chatRoomId, int pageNumber)
        {
            try
            {
                if (await GlobalServices.IsNetworkAccessOpen(true))
                {
                    var res = await MessagingController.GetMessagesPerChatRoomIdAsync(chatRoomId, pageNumber);
                    if (res != null && res.Status.Code == 200)
                    {
                        var resObj = (GlobalResponse<PagedResponse<GetMessageResponse>>)(object)res;
                        var item = new CollectionItemCached<GetMessageResponse>
                        {
                            Id = chatRoomId,
                            List = resObj.Object.Data,
                            LastPage = resObj.Object.CurrentPage,
                            TotalPages = resObj.Object.TotalPages,
                            Type = CollectionType.ChatMessages
                        };

                        var savedItem = await CacheServices<List<CollectionItemCached<GetMessageResponse>>>
                            .GetDataAsync(DataTableName.ChatRoomMessages);
                        if (savedItem == null)
                            savedItem = new List<CollectionItemCached<GetMessageResponse>>();

                        // The fetched page is copied before merging, so the caller receives just
                        // the new messages in server order, while the cache keeps the merged,
                        // sorted list.
                        var returnList = new List<GetMessageResponse>(item.List);
                        var savedDataItem = savedItem.FirstOrDefault(ch => ch.Id == chatRoomId);
                        // Removing the old entry before adding the new one keeps at most one cache
                        // entry per room id.
                        savedItem.RemoveAll(ch => ch.Id == chatRoomId);

                        // For pages after the first, older cached messages are appended. Example:
                        // the cache holds 40 messages from pages 1–2, and page 3 brings 20, so the
                        // entry ends with 60 messages and LastPage 3. Page 1 replaces the entry
                        // outright and discards any pages cached earlier.
                        if (savedDataItem != null && pageNumber > 1) item.List.AddRange(savedDataItem.List);
                        // Sorting ascending by SendedDateTime puts the merged list in time order
                        // no matter which page arrived last.
                        item.List = item.List.OrderBy(m => m.SendedDateTime).ToList();
                        savedItem.Add(item);

                        await CacheServices<List<CollectionItemCached<GetMessageResponse>>>
                            .PostDataAsync(savedItem, DataTableName.ChatRoomMessages);

                        return new LastCachedListItem<GetMessageResponse>
                        {
                            TotalPages = item.TotalPages,
                            LastPage = item.LastPage,
                            List = returnList
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from this helper are reported under the public
                // ProviderMoreMessagesPerChatRoomIdAsync name.
                TrackServices.TrackException(ex, nameof(MessagingService), nameof(ProviderMoreMessagesPerChatRoomIdAsync));
            }
            return null;
        }

        /// <summary>
        /// Marks the room as read on the server, then sets IsReaded on the matching cached room and
        /// writes the list back. No network check is made before the request. If the rooms are not
        /// cached or roomId is not among them, the exception goes to the catch and the cache stays
        /// unchanged.
        /// </summary>
        public static async Task ReadMessageAsync(Guid roomId)
        {
            try
            {
                var user = await UserServices.GetUserAsync(false);
                var res = await MessagingController.ReadMessageAsync(roomId, user.Id);
                if (res != null && res.Status.Code == 200)
                {
                    var chatRooms = await CacheServices<IEnumerable<GetChatRoomsResponse>>
                        .GetDataAsync(DataTableName.ChatRooms);
                    var chatRoom = chatRooms.FirstOrDefault(ch => ch.Id == roomId);
                    chatRoom.IsReaded = true;
                    await CacheServices<object>.PostDataAsync(chatRooms, DataTableName.ChatRooms);
                }
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(MessagingService), nameof(ReadMessageAsync));
            }
        }

        /// <summary>
        /// Requests the room shared by the two users. It seeds the message cache with the messages
        /// returned alongside the room and returns a room summary built from the response. It
        /// returns null when offline, on a missing or non-200 response, or after an exception.
        /// </summary>
        public static async Task<GetChatRoomsResponse> GetChatRoomByUsersAsync(Guid user1Id, string user1Name, string user1Picture,
            string user1PhoneNumber, Guid user2Id, string user2Name, string user2Picture, string user2PhoneNumber)
        {
            try
            {
                if (await GlobalServices.IsNetworkAccessOpen(true))
                {
                    var res = await MessagingController.GetChatRoomByUsersAsync(new GetChatRoomByUsersIdRequest
                    {
                        User1Id = user1Id,
                        User1Name = user1Name,
                        User1Picture = user1Picture,
                        User1PhoneNumber = user1PhoneNumber,
                        User2Id = user2Id,
                        User2Name = user2Name,
                        User2Picture = user2Picture,
                        User2PhoneNumber = user2PhoneNumber
                    });

                    if (res != null && res.Status.Code == 200)
                    {
                        var resObj = (GlobalResponse<GetChatRoomByUsersIdResponse>)(object)res;
                        // A response without messages still gets a cache entry: an empty list with
                        // page 1 of 1, so later cache reads find the room.
                        var hasMessages = resObj.Object.Messages != null;
                        var item = new CollectionItemCached<GetMessageResponse>
                        {
                            Id = resObj.Object.Id,
                            List = hasMessages ? resObj.Object.Messages.Data : new List<GetMessageResponse>(),
                            LastPage = hasMessages ? resObj.Object.Messages.CurrentPage : 1,
                            TotalPages = hasMessages ? resObj.Object.Messages.TotalPages : 1,
                            Type = CollectionType.ChatMessages
                        };

                        var savedItem = await CacheServices<List<CollectionItemCached<GetMessageResponse>>>
                            .GetDataAsync(DataTableName.ChatRoomMessages);
                        if (savedItem == null)
                            savedItem = new List<CollectionItemCached<GetMessageResponse>>();

                        var returnList = new List<GetMessageResponse>(item.List);
                        var savedDataItem = savedItem.FirstOrDefault(ch => ch.Id == resObj.Object.Id);
                        savedItem.RemoveAll(ch => ch.Id == resObj.Object.Id);

                        // Older cached messages are merged only when the server reports a page
                        // beyond 1. When the page is 1, the entry for this room is replaced.
                        if (savedDataItem != null && item.LastPage > 1) item.List.AddRange(savedDataItem.List);
                        item.List = item.List.OrderBy(m => m.SendedDateTime).ToList();
                        savedItem.Add(item);

                        await CacheServices<List<CollectionItemCached<GetMessageResponse>>>
                            .PostDataAsync(savedItem, DataTableName.ChatRoomMessages);

                        // The summary is built locally from the response's user fields, and
                        // IsReaded is set to true whatever the server holds.
                        return new GetChatRoomsResponse
                        {
                            Id = resObj.Object.Id,
                            User1Id = resObj.Object.User1Id,
                            User1Name = resObj.Object.User1Name,
                            User1Picture = resObj.Object.User1Picture,
                            User1PhoneNumber = resObj.Object.User1PhoneNumber,
                            User2Id = resObj.Object.User2Id,
                            User2Name = resObj.Object.User2Name,
                            User2Picture = resObj.Object.User2Picture,
                            User2PhoneNumber = resObj.Object.User2PhoneNumber,
                            IsReaded = true
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions here are also reported under the
                // ProviderMoreMessagesPerChatRoomIdAsync name.
                TrackServices.TrackException(ex, nameof(MessagingService), nameof(ProviderMoreMessagesPerChatRoomIdAsync));
            }
            return null;
        }
        #endregion
    }
}

// Replacement of the app's backend server (not available here): the chat. REST /api/chat (rooms, message pages,
// read marks) and the SignalR hub at /v2/hubs/chat: JoinChannel(chatRoomId, userId), SendTextMessage(chatRoomId,
// message), SendImageMessage(chatRoomId, message), LeaveChannel(chatRoomId); the server calls ReceivedTextMessage
// and ReceivedImageMessage on every connection of the room, the sender's included. Each message is stored.
using Microsoft.AspNetCore.SignalR;

namespace Server;

public static class ChatEndpoints
{
    public const int MessagePageSize = 20;

    public record GetChatRoomByUsersIdRequest(Guid User1Id, string User1Name, string User1Picture, string User1PhoneNumber,
        Guid User2Id, string User2Name, string User2Picture, string User2PhoneNumber);

    public static void Map(RouteGroupBuilder api)
    {
        var chat = api.MapGroup("/api/chat");

        chat.MapGet("/{userId:guid}", (ServerState s, Guid userId) =>
        {
            lock (s.Sync)
                return Api.Ok(s.ChatRooms.Where(r => r.User1Id == userId || r.User2Id == userId)
                    .OrderByDescending(r => r.Messages.Count == 0 ? r.CreatedDate : r.Messages[^1].SendedDateTime).Select(r =>
                    {
                        var last = r.Messages.LastOrDefault();
                        return new
                        {
                            r.Id, r.User1Id, r.User1Name, r.User1Picture, r.User1PhoneNumber, r.User2Id, r.User2Name, r.User2Picture, r.User2PhoneNumber,
                            LastMessage = last == null ? "" : last.Image != null ? "Image" : last.Content,
                            IsConversationEmpty = last == null, IsReaded = r.Messages.All(m => m.RecverId != userId || m.IsReaded),
                            LastMessageDateTime = last?.SendedDateTime ?? r.CreatedDate, LastMessageContentType = last?.ContentType ?? 0, r.CreatedDate,
                        };
                    }).ToList());
        });

        chat.MapGet("/Message/{chatRoomId:guid}", (ServerState s, Guid chatRoomId, string pageNumber) =>
        {
            lock (s.Sync)
            {
                var room = s.ChatRooms.FirstOrDefault(r => r.Id == chatRoomId);
                return room == null ? Api.NotFound("Chat room") : Api.Ok(Messages(room, Api.Int(pageNumber)));
            }
        });

        chat.MapPost("/GetByUser", async (ServerState s, HttpRequest req) =>
        {
            var b = await Api.Body<GetChatRoomByUsersIdRequest>(req);
            if (b.User1Id == Guid.Empty || b.User2Id == Guid.Empty || b.User1Id == b.User2Id) return Api.Error(500, "Two different users are needed");
            lock (s.Sync)
            {
                var room = s.ChatRooms.FirstOrDefault(r => (r.User1Id == b.User1Id && r.User2Id == b.User2Id) || (r.User1Id == b.User2Id && r.User2Id == b.User1Id));
                if (room == null)
                {
                    room = new ChatRoom
                    {
                        Id = Guid.NewGuid(), CreatedDate = DateTime.UtcNow, User1Id = b.User1Id, User1Name = b.User1Name, User1Picture = b.User1Picture,
                        User1PhoneNumber = b.User1PhoneNumber, User2Id = b.User2Id, User2Name = b.User2Name, User2Picture = b.User2Picture,
                        User2PhoneNumber = b.User2PhoneNumber,
                    };
                    s.ChatRooms.Add(room);
                }
                return Api.Ok(new
                {
                    room.Id, room.User1Id, room.User1Name, room.User1Picture, room.User1PhoneNumber, room.User2Id, room.User2Name, room.User2Picture,
                    room.User2PhoneNumber, Messages = room.Messages.Count == 0 ? null : Messages(room, 1),
                });
            }
        });

        chat.MapPut("/ReadMessage/{roomId:guid}", (ServerState s, Guid roomId, string reciverId) =>
        {
            var reader = Api.Id(reciverId);
            lock (s.Sync)
            {
                var room = s.ChatRooms.FirstOrDefault(r => r.Id == roomId);
                if (room == null) return Api.NotFound("Chat room");
                foreach (var m in room.Messages.Where(m => m.RecverId == reader && !m.IsReaded))
                {
                    m.IsReaded = true;
                    m.ReadedDateTime = DateTime.UtcNow;
                }
                return Api.Ok();
            }
        });
    }

    /// <summary>Page 1 holds the newest messages; higher pages are older.</summary>
    static object Messages(ChatRoom room, int page)
    {
        page = Math.Max(1, page);
        var total = room.Messages.Count;
        var totalPages = (total + MessagePageSize - 1) / MessagePageSize;
        var data = room.Messages.AsEnumerable().Reverse().Skip((page - 1) * MessagePageSize).Take(MessagePageSize).Reverse().ToList();
        return new
        {
            Data = data, CurrentPage = page, PageSize = MessagePageSize, TotalRecords = total, TotalPages = totalPages,
            HasNextPage = page < totalPages, HasPreviousPage = page > 1,
        };
    }
}

/// <summary>The hub's message shapes, as the app's ChatTextMessage and ChatImageMessage (ContentType is the app's MessageType number).</summary>
public class ChatTextMessage
{
    public string Content { get; set; }
    public int ContentType { get; set; }
    public Guid RecverId { get; set; }
    public DateTime SendedDateTime { get; set; }
    public Guid SenderId { get; set; }
    public string SenderName { get; set; }
}

public class ChatImageMessage
{
    public byte[] Content { get; set; }
    public int ContentType { get; set; }
    public Guid RecverId { get; set; }
    public DateTime SendedDateTime { get; set; }
    public Guid SenderId { get; set; }
    public string SenderName { get; set; }
}

public class ChatHub(ServerState s) : Hub
{
    public async Task JoinChannel(Guid chatRoomId, Guid userId)
    {
        Room(chatRoomId, userId);
        await Groups.AddToGroupAsync(Context.ConnectionId, chatRoomId.ToString());
    }

    public Task LeaveChannel(Guid chatRoomId) => Groups.RemoveFromGroupAsync(Context.ConnectionId, chatRoomId.ToString());

    public async Task SendTextMessage(Guid chatRoomId, ChatTextMessage message)
    {
        message.SendedDateTime = Store(chatRoomId, message.SenderId, message.RecverId, message.ContentType, message.Content, null, message.SendedDateTime);
        await Clients.Group(chatRoomId.ToString()).SendAsync("ReceivedTextMessage", message);
    }

    public async Task SendImageMessage(Guid chatRoomId, ChatImageMessage message)
    {
        if (message.Content is not { Length: > 0 }) throw new HubException("Empty image");
        message.SendedDateTime = Store(chatRoomId, message.SenderId, message.RecverId, message.ContentType, null, message.Content, message.SendedDateTime);
        await Clients.Group(chatRoomId.ToString()).SendAsync("ReceivedImageMessage", message);
    }

    ChatRoom Room(Guid chatRoomId, Guid userId)
    {
        lock (s.Sync)
        {
            var room = s.ChatRooms.FirstOrDefault(r => r.Id == chatRoomId) ?? throw new HubException("Unknown chat room");
            if (room.User1Id != userId && room.User2Id != userId) throw new HubException("Not a member of this chat room");
            return room;
        }
    }

    DateTime Store(Guid chatRoomId, Guid senderId, Guid recverId, int contentType, string text, byte[] image, DateTime sent)
    {
        var room = Room(chatRoomId, senderId);
        lock (s.Sync)
        {
            if (recverId != room.User1Id && recverId != room.User2Id || recverId == senderId)
                recverId = room.User1Id == senderId ? room.User2Id : room.User1Id;
            var when = sent == default ? DateTime.UtcNow : sent.ToUniversalTime();
            room.Messages.Add(new ChatMessage
            {
                Id = Guid.NewGuid(), SenderId = senderId, RecverId = recverId, ContentType = contentType, Content = text, Image = image, SendedDateTime = when,
            });
            var receiver = s.FindUser(recverId);
            if (receiver != null) receiver.Statistics.TotalMessages++;
            return when;
        }
    }
}

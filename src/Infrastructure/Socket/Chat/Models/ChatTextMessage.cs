using System;

namespace Bridario.MobileApp.Client.Infrastructure.Socket.Chat.Models
{
    /// <summary>
    /// A text or location message as it travels through the chat hub; a location is sent as
    /// "latitude longitude" in Content.
    /// </summary>
    public class ChatTextMessage
    {
        public string Content { get; set; }
        public MessageType ContentType { get; set; }
        public Guid RecverId { get; set; }
        public DateTime SendedDateTime { get; set; }
        public Guid SenderId { get; set; }
        public string SenderName { get; set; }
    }
}

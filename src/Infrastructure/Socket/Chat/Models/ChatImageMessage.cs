using System;

namespace Bridario.MobileApp.Client.Infrastructure.Socket.Chat.Models
{
    /// <summary>
    /// An image message as it travels through the chat hub: Content holds the whole picture.
    /// </summary>
    public class ChatImageMessage
    {
        public byte[] Content { get; set; }
        public MessageType ContentType { get; set; }
        public Guid RecverId { get; set; }
        public DateTime SendedDateTime { get; set; }
        public Guid SenderId { get; set; }
        public string SenderName { get; set; }
    }
}

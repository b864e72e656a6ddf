/*
 * Summarizes one chat room: both participants' id, name, picture and phone, the last message's
 * text, content kind and time, read and empty-conversation flags, and the room's creation time.
 */
using Bridario.MobileApp.Client.Infrastructure.Socket.Chat.Models;
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.ChatDTOs
{
    public class GetChatRoomsResponse
    {
        public Guid Id { get; set; }
        public Guid User1Id { get; set; }
        public string User1Name { get; set; }
        public string User1Picture { get; set; }
        public string User1PhoneNumber { get; set; }

        public Guid User2Id { get; set; }
        public string User2Name { get; set; }
        public string User2Picture { get; set; }
        public string User2PhoneNumber { get; set; }

        public string LastMessage { get; set; }
        public bool IsConversationEmpty { get; set; }
        public bool IsReaded { get; set; }
        public DateTime LastMessageDateTime { get; set; }
        /// <summary>
        /// Uses the same MessageType enum, from the socket chat models namespace, as a message's
        /// ContentType.
        /// </summary>
        public MessageType LastMessageContentType { get; set; }
        public DateTime CreatedDate { get; set; }
    }
}

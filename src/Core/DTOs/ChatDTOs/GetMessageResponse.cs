/*
 * Holds one chat message: sender and receiver ids, a content kind with its text, read and removed
 * flags, read and sent timestamps, and a raw image byte array.
 */
using Bridario.MobileApp.Client.Infrastructure.Socket.Chat.Models;
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.ChatDTOs
{
    public class GetMessageResponse
    {
        public Guid Id { get; set; }
        public Guid SenderId { get; set; }
        public Guid RecverId { get; set; }
        public MessageType ContentType { get; set; }
        public string Content { get; set; }
        public bool IsReaded { get; set; }
        /// <summary>
        /// This is a non-nullable DateTime, so it cannot express "not read"; check IsReaded before
        /// relying on it.
        /// </summary>
        public DateTime ReadedDateTime { get; set; }
        public bool IsRemoved { get; set; }
        public DateTime SendedDateTime { get; set; }
        public byte[] Image { get; set; }
    }
}

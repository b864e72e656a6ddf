/*
 * Describes a chat room by its id, both participants' id, name, picture and phone number, and a
 * creation timestamp; unlike GetChatRoomByUsersIdResponse, it carries no message data.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.ChatDTOs
{
    public class PostChatRoomResponse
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
        public DateTime CreatedDate { get; set; }
    }
}

/*
 * Lists the two participants of a chat room, each by id, name, picture and phone number; it has
 * the same property set as GetChatRoomByUsersIdRequest, though the two types are unrelated.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.ChatDTOs
{
    public class PostChatRoomRequest
    {
        public Guid User1Id { get; set; }
        public string User1Name { get; set; }
        public string User1Picture { get; set; }
        public string User1PhoneNumber { get; set; }

        public Guid User2Id { get; set; }
        public string User2Name { get; set; }
        public string User2Picture { get; set; }
        public string User2PhoneNumber { get; set; }
    }
}

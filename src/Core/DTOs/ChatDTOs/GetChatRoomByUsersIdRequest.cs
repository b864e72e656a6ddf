/*
 * Names the two participants of a chat room in matching User1 and User2 property groups, each
 * giving a Guid id, a display name, a picture and a phone number.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.ChatDTOs
{
    public class GetChatRoomByUsersIdRequest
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

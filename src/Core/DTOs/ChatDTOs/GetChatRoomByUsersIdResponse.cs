/*
 * Describes a chat room by its id and both participants' details, laid out like the request shape,
 * plus the room's messages.
 */
using Bridario.MobileApp.Client.Shared.Models;
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.ChatDTOs
{
    public class GetChatRoomByUsersIdResponse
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
        /// <summary>
        /// Messages come wrapped in the shared PagedResponse type, with GetMessageResponse items,
        /// rather than as a flat list.
        /// </summary>
        public PagedResponse<GetMessageResponse> Messages { get; set; }
    }
}

/*
 * Describes one call record: its int id, call and creation timestamps, and the CalledWhoUser id,
 * name, phone number and picture string.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs
{
    public class GetCalledByCallsResponse
    {
        public int Id { get; set; }
        public DateTime CallDate { get; set; }
        public DateTime CreatedDate { get; set; }
        public Guid CalledWhoUserId { get; set; }
        public string CalledWhoUserName { get; set; }
        public string CalledWhoUserPhoneNumber { get; set; }
        public string CalledWhoUserPicture { get; set; }
    }
}

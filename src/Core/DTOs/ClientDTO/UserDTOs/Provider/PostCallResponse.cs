/*
 * Describes a call by its integer id, call and creation dates, and the caller's id.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider
{
    public class PostCallResponse
    {
        public int Id { get; set; }
        public DateTime CallDate { get; set; }
        public DateTime CreatedDate { get; set; }
        public Guid CalledByWhoId { get; set; }
    }
}

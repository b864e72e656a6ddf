/*
 * Records a call through three values: the call date, the caller's id and the called user's id.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider
{
    public class PostCallRequest
    {
        public DateTime CallDate { get; set; }
        public Guid CalledByWhoId { get; set; }
        public Guid CalledWhoUserId { get; set; }
    }
}

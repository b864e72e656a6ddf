/*
 * Reports a subscription's start date, its SubscriptionStatus value and its expiration day.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.SubsDTO
{
    public class GetUserSubscriptionStatus
    {
        public DateTime StartDate { get; set; }
        public SubscriptionStatus Status { get; set; }
        public DateTime ExpirationDay { get; set; }
    }
}

/*
 * The request pairs a user Guid with a subscription offer id; the reply returns a payment id, a
 * date and a PaymentURI string.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.SubscriptionDTO
{
    public class PaySubsRequest
    {
        public Guid UserId { get; set; }
        public int SubsOfferId { get; set; }
    }
    public class PaySubsResponse
    {
        public int Id { get; set; }
        public DateTime Date { get; set; }
        public string PaymentURI { get; set; }
    }
}

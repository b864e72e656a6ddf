/*
 * Pairs the request and reply for starting a subscription payment: the request gives a payment id
 * and an InitPaymentRequestType action, and the reply returns an id, a date and a PaymentStatus.
 */
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.WalletDTO;
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.SubscriptionDTO
{
    public class InitPaymentSubsRequest
    {
        public int PaymentSubsId { get; set; }
        public InitPaymentRequestType Action { get; set; }
    }
    public class InitPaymentSubsResponse
    {
        public int Id { get; set; }
        public DateTime Date { get; set; }
        public PaymentStatus Status { get; set; }
    }
}

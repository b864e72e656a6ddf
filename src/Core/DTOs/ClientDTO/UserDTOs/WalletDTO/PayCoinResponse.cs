/*
 * Returns a payment id, its date and a PaymentURI string.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.WalletDTO
{
    public class PayCoinResponse
    {
        public int Id { get; set; }
        public DateTime Date { get; set; }
        public string PaymentURI { get; set; }
    }
}

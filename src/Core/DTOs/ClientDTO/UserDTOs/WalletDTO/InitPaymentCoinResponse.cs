/*
 * Returns a payment's id, date and PaymentStatus along with the integer TotalWalletBalance.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.WalletDTO
{
    public class InitPaymentCoinResponse
    {
        public int Id { get; set; }
        public DateTime Date { get; set; }
        public PaymentStatus Status { get; set; }
        public int TotalWalletBalance { get; set; }
    }
}

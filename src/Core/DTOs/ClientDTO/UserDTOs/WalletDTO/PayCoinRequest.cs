/*
 * Names the wallet, user and coin pack offer ids for a payment.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.WalletDTO
{
    public class PayCoinRequest
    {
        public int WalletId { get; set; }
        public Guid UserId { get; set; }
        public int CoinPackOfferId { get; set; }
    }
}

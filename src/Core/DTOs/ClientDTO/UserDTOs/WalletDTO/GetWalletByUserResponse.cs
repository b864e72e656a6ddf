/*
 * Gives a wallet's integer id, its coin total and its expiration date.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.WalletDTO
{
    public class GetWalletByUserResponse
    {
        public int Id { get; set; }
        public int TotalCoins { get; set; }
        public DateTime ExperationDate { get; set; }
    }
}

/*
 * Describes one wallet transaction: an id, a name with suffixed variants, a coin amount, a date,
 * an IsDeposit flag, and description variants.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.WalletDTO
{
    public class GetWalletTransactionsResponse
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Name_FR { get; set; }
        public string Name_AR { get; set; }
        public int CoinAmount { get; set; }
        public DateTime TransactionDate { get; set; }
        /// <summary>
        /// The direction is carried by IsDeposit, separately from CoinAmount.
        /// </summary>
        public bool IsDeposit { get; set; }
        public string TransactionDescription { get; set; }
        public string TransactionDescription_AR { get; set; }
        public string TransactionDescription_FR { get; set; }
    }
}

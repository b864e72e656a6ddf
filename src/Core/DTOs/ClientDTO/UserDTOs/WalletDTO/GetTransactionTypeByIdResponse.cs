/*
 * Defines one transaction type: a name and a description, each with _FR and _AR suffixed variants,
 * a coin amount, a TotalToValidateCondition count, a RelatedType enum with its integer id, and
 * timestamps.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.WalletDTO
{
    public class GetTransactionTypeByIdResponse
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Name_FR { get; set; }
        public string Name_AR { get; set; }
        public string Description { get; set; }
        public string Description_FR { get; set; }
        public string Description_AR { get; set; }
        public int CoinAmount { get; set; }
        public int TotalToValidateCondition { get; set; }
        public AppTransactionRelatedType RelatedType { get; set; }
        public int RelatedTypeId { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}

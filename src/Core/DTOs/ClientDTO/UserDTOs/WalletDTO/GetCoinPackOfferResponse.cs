/*
 * Describes a coin pack offer: an integer id, a name, a price as a double, a coin count, an image
 * URI, and creation and update timestamps.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.WalletDTO
{
    public class GetCoinPackOfferResponse
    {
        public int Id { get; set; }
        public string PackName { get; set; }
        public double PackPriceDT { get; set; }
        public int TotalCoin { get; set; }
        public string ImageURI { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}

/*
 * Describes one subscription pack: three name variants, a period in months, a monthly price, a
 * total price, a visibility flag and timestamps.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.SubscriptionDTO
{
    public class GetSubscriptionOfferResponse
    {
        public int Id { get; set; }
        public string PackName { get; set; }
        public string PackName_AR { get; set; }
        public string PackName_FR { get; set; }
        public int PackPeriodPerMonth { get; set; }
        public double PriceDTPerMonth { get; set; }
        /// <summary>
        /// TotalPrice arrives as its own value; it is not computed here from PackPeriodPerMonth and
        /// PriceDTPerMonth.
        /// </summary>
        public double TotalPrice { get; set; }
        public bool IsVisible { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}

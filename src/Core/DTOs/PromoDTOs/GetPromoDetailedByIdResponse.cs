/*
 * Carries the full detail of one promo: prices, description, address with coordinates, category,
 * status, view count and timestamps, then its pictures, the provider's flattened profile and
 * rating breakdown, and a list of other promos in the shorter GetPromoResponse form.
 */
using System;
using System.Collections.Generic;

namespace Bridario.MobileApp.Client.Core.DTOs.PromoDTOs
{
    public class GetPromoDetailedByIdResponse
    {
        public int Id { get; set; }
        public string PromoName { get; set; }
        /// <summary>
        /// RegularPrice and Price are independent doubles; no ordering between them is enforced in
        /// this type.
        /// </summary>
        public double RegularPrice { get; set; }
        public double Price { get; set; }
        public string Description { get; set; }
        public string FullAddress { get; set; }
        public double AddressLatitude { get; set; }
        public double AddressLongitude { get; set; }
        public int PromoServiceCategoryId { get; set; }
        public PromoStatus Status { get; set; }
        public int TotalView { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime UpdatedDate { get; set; }

        // pictures
        public List<GetPromoPictureResponse> Pictures { get; set; }


        // Provider
        public Guid ProviderId { get; set; }
        public string ProviderName { get; set; }
        public string ProviderPictureURI { get; set; }
        public string ProviderPhoneNumber { get; set; }
        public double ProviderRate { get; set; }
        public bool ProviderIsIdentityVerified { get; set; }
        public bool ProviderIsCertified { get; set; }
        public int ProviderTotalNotes { get; set; }
        /// <summary>
        /// Distance is a whole number of kilometres, unlike the rate fields, which are doubles.
        /// </summary>
        public int ProviderDistancePerKM { get; set; }
        /// <summary>
        /// FinalRate and TotalRates sit alongside four per-criterion rates; this type computes no
        /// formula linking them.
        /// </summary>
        public double FinalRate { get; set; }
        public int TotalRates { get; set; }
        public double QualityServiceRate { get; set; }
        public double ServiceCostRate { get; set; }
        public double PonctualityRate { get; set; }
        public double PolitenessRate { get; set; }

        /// <summary>
        /// Other promos reuse the summary shape, so each carries a cover picture string but no
        /// description, pictures list or provider fields.
        /// </summary>
        public List<GetPromoResponse> OtherPromos { get; set; }
    }
}

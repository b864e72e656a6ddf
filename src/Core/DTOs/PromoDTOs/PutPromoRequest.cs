/*
 * Defines the payload for editing the promo with this Id: the same editable fields used at
 * creation, the pictures split into old and new, and the user's current coordinates.
 */
using System.Collections.Generic;

namespace Bridario.MobileApp.Client.Core.DTOs.PromoDTOs
{
    public class PutPromoRequest
    {
        public int Id { get; set; }
        public string PromoName { get; set; }
        public double RegularPrice { get; set; }
        public double Price { get; set; }
        public string Description { get; set; }
        public string FullAddress { get; set; }
        public double AddressLatitude { get; set; }
        public double AddressLongitude { get; set; }
        public int PromoServiceCategoryId { get; set; }
        /// <summary>
        /// Old pictures keep their server ids and Order in the response shape, while new pictures
        /// carry only bytes and an Order.
        /// </summary>
        public List<GetPromoPictureResponse> OldPictures { get; set; }
        public List<PostPromoPictureRequest> NewPictures { get; set; }
        /// <summary>
        /// User coordinates are sent apart from AddressLatitude and AddressLongitude, so the two
        /// pairs may differ.
        /// </summary>
        public double UserLatitude { get; set; }
        public double UserLongitude { get; set; }
    }
}

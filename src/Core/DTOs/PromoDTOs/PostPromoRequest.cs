/*
 * Defines the payload for creating a promo for a given user: name, two prices, description,
 * address with coordinates, category, and pictures sent as raw bytes, each with an Order.
 */
using System;
using System.Collections.Generic;

namespace Bridario.MobileApp.Client.Core.DTOs.PromoDTOs
{
    public class PostPromoRequest
    {
        public Guid UserId { get; set; }
        public string PromoName { get; set; }
        public double RegularPrice { get; set; }
        public double Price { get; set; }
        public string Description { get; set; }
        public string FullAddress { get; set; }
        public double AddressLatitude { get; set; }
        public double AddressLongitude { get; set; }
        public int PromoServiceCategoryId { get; set; }

        public List<PostPromoPictureRequest> Pictures { get; set; }
    }

    public class PostPromoPictureRequest
    {
        /// <summary>
        /// Newtonsoft.Json writes a byte array as a base64 string, which makes the JSON about a
        /// third larger than the image.
        /// </summary>
        public byte[] Picture { get; set; }
        public int Order { get; set; }
    }
}

/*
 * Holds the promo as returned after an edit: its editable fields, TotalView, UpdatedDate and the
 * resulting picture list.
 */
using System;
using System.Collections.Generic;

namespace Bridario.MobileApp.Client.Core.DTOs.PromoDTOs
{
    public class PutPromoResponse
    {
        public int Id { get; set; }
        public string PromoName { get; set; }
        public double RegularPrice { get; set; }
        public double Price { get; set; }
        public string Description { get; set; }
        public string FullAddress { get; set; }
        public double AddressLatitude { get; set; }
        public double AddressLongitude { get; set; }
        public int TotalView { get; set; }
        public DateTime UpdatedDate { get; set; }

        /// <summary>
        /// Uses the same picture type as PutPromoRequest.OldPictures, so a reply's list can be
        /// passed straight into the next edit.
        /// </summary>
        public List<GetPromoPictureResponse> Pictures { get; set; }
    }
}

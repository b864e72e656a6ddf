/*
 * Summary of a promo, used for OtherPromos lists: one CoverPicture string instead of a picture
 * list, plus an IsVisible flag, category, status and creation date.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.PromoDTOs
{
    public class GetPromoResponse
    {
        public int Id { get; set; }
        public string PromoName { get; set; }
        public double RegularPrice { get; set; }
        public double Price { get; set; }
        public string FullAddress { get; set; }
        public string CoverPicture { get; set; }
        public bool IsVisible { get; set; }
        public int PromoServiceCategoryId { get; set; }
        public PromoStatus Status { get; set; }
        public DateTime CreatedDate { get; set; }
    }
}

/*
 * Holds one banner record as settable properties: its id, owner name, promo link, view and click
 * counters, a BannerType value, an integer target type id and an image location.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.AppDTOs.BannersDTOs
{
    public class GetAllBannersResponse
    {
        public Guid Id { get; set; }
        public string OwnerName { get; set; }
        public string PromoURI { get; set; }
        public int TotalView { get; set; }
        public int TotalClicked { get; set; }
        public BannerType BannerType { get; set; }
        public int TargetTypeId { get; set; }
        public string ImageUri { get; set; }
    }
}

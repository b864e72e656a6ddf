/*
 * Groups counter values for banners into one request: the outer class wraps a sequence of items,
 * and each item names a banner id and gives four integer counter amounts.
 */
using System;
using System.Collections.Generic;

namespace Bridario.MobileApp.Client.Core.DTOs.AppDTOs.BannersDTOs
{
    public class IncrementBannerStatRequest
    {
        public IEnumerable<IncrementBannerStatItem> Increments { get; set; }
    }

    public class IncrementBannerStatItem
    {
        public Guid Id { get; set; }
        public int TotalView { get; set; }
        public int TotalImprition { get; set; }
        public int TotalClicked { get; set; }
        public int TotalSwiped { get; set; }
    }
}

/*
 * Pairs a banner id with an enable flag and a date, with no behavior.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.AppDTOs.BannersDTOs
{
    public class GetBannersStateResponse
    {
        public Guid Id { get; set; }
        public bool IsEnable { get; set; }
        public DateTime Date { get; set; }
    }
}

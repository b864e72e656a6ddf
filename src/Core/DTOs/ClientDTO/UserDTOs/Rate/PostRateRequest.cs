/*
 * Submits four criterion scores and a description, linking the rating user to the rated user by
 * id; no final score is sent.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Rate
{
    public class PostRateRequest
    {
        public double ServiceQualityRate { get; set; }
        public double PunctualityRate { get; set; }
        public double PolitnessRate { get; set; }
        public double PriceQualityRate { get; set; }
        public string Description { get; set; }
        public Guid RatedById { get; set; }
        public Guid RatedForId { get; set; }
    }
}

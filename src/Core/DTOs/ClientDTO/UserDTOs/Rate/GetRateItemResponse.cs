/*
 * Describes one rating: an integer id, the rated user's id, name and image URI, four criterion
 * scores and a final score as doubles, a description and a creation date.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Rate
{
    public class GetRateItemResponse
    {
        public int Id { get; set; }
        public Guid RatedId { get; set; }
        public string RatedName { get; set; }
        public string RatedImageURI { get; set; }
        public double ServiceQualityRate { get; set; }
        public double PunctualityRate { get; set; }
        public double PolitnessRate { get; set; }
        public double PriceQualityRate { get; set; }
        public double FinalRate { get; set; }
        public string Description { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}

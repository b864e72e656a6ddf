/*
 * Targets a rating by its integer id with new values for the four criterion scores and the
 * description; no user ids are included.
 */
namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Rate
{
    public class PutRateRequest
    {
        public int Id { get; set; }
        public double ServiceQualityRate { get; set; }
        public double PunctualityRate { get; set; }
        public double PolitnessRate { get; set; }
        public double PriceQualityRate { get; set; }
        public string Description { get; set; }
    }
}

/*
 * Holds four component rates, a final rate and an optional Comment.
 */
namespace Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.RateAggregate
{
    public class Rate
    {
        public int Id { get; set; }
        public double ServiceQualityRate { get; set; }
        public double PunctualityRate { get; set; }
        public double PolitnessRate { get; set; }
        public double PriceQualityRate { get; set; }
        /// <summary>
        /// Stored on its own, since nothing here computes it from the four rates above.
        /// </summary>
        public double FinalRate { get; set; }
        public Comment Comment { get; set; }
    }
}

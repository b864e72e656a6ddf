/*
 * Collects counters and scores for one provider as plain settable values. Nothing here computes or
 * updates them.
 */
namespace Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate
{
    public class ProviderStat
    {
        public double FinalRate { get; set; }

        public int TotalCalls { get; set; }
        public int TotalComments { get; set; }
        public int TotalRates { get; set; }
        public int TotalVisitProfile { get; set; }
        public int TotalMessages { get; set; }
        public int TotalTransactions { get; set; }

        public int TotalTimeUserChangedToProvider { get; set; }
        public int TotalTimeProviderChangedToUser { get; set; }

        #region details
        public int TotelScore { get; set; }
        /// <summary>
        /// Both percent values are doubles with no range enforced, so the model accepts values
        /// outside 0 to 100.
        /// </summary>
        public double ProfileTrustabilityPerPercent { get; set; }
        public double ProfileCompletedPerPercent { get; set; }
        #endregion
    }

}

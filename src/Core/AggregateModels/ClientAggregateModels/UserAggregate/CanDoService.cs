/*
 * References a service category by its id alone and has no Id of its own.
 */
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;

namespace Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate
{
    public class CanDoService
    {
        public int ServiceCategoryId { get; set; }
    }
}

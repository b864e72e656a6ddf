/*
 * Points to a category by its id alone and keeps no Id of its own.
 */
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;

namespace Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate
{
    public class FavouriteCategory
    {
        public int CategoryId { get; set; }
    }
}

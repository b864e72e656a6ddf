/*
 * Wraps a parent service category with a count of its selected children, both settable after
 * construction; the count is zero unless the caller passes one.
 */
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;

namespace Bridario.MobileApp.Client.ClientApp.Models
{
    public class FatherServiceCategoryItem
    {
        public FatherServiceCategoryItem(ServiceCategory fatherCategory, int countChildSelected = 0)
        {
            FatherCategory = fatherCategory;
            CountChildSelected = countChildSelected;
        }
        public ServiceCategory FatherCategory { get; set; }
        public int CountChildSelected { get; set; }
    }
}

/*
 * Groups a parent category with its chosen child categories; the child list starts empty rather
 * than null.
 */
using System.Collections.Generic;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;

namespace Bridario.MobileApp.Client.ClientApp.Models
{
    public class SelectedCategory
    {
        public ServiceCategory FatherCategory { get; set; }
        public List<ServiceCategory> ChildCategories { get; set; } = new List<ServiceCategory>();
    }
}

/*
 * Describes one service category with names in unsuffixed, _AR and _FR copies, display URIs, a
 * priority and a type. The model has no behavior.
 */
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;

using System;

namespace Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate
{
    public class ServiceCategory
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Name_AR { get; set; }
        public string Name_FR { get; set; }
        public string CoverName { get; set; }
        public string CoverName_AR { get; set; }
        public string CoverName_FR { get; set; }
        public string IconURI { get; set; }
        public int Priority { get; set; }
        public string CoverURI { get; set; }
        public CategoryType Type { get; set; }
        /// <summary>
        /// Nullable, so a category may carry no parent id. Only the id is kept, not a parent
        /// object.
        /// </summary>
        public int? ParentId { get; set; }
    }


}

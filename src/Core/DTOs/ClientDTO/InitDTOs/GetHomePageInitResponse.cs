/*
 * Wraps a sequence of ServiceCategory aggregate models, used directly rather than as DTOs, as the
 * only content of this shape.
 */
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;
using System.Collections.Generic;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.InitDTOs
{
    public class GetHomePageInitResponse
    {
        public IEnumerable<ServiceCategory> Categories { get; set; }
    }
}

/*
 * Returns Address aggregate models; the type is fully qualified because the enclosing namespace is
 * itself named Address, so the bare name would resolve to the namespace.
 */
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using System.Collections.Generic;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Address
{
    public class PutAddressesResponse
    {
        public ICollection<Core.AggregateModels.ClientAggregateModels.UserAggregate.Address> Addresses { get; set; }
    }
}

/*
 * Records a profile share: the date, a ShareProfilVia value, the sharing user's id and the shared
 * provider's id.
 */
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider
{
    public class PostSharedProfileRequest
    {
        public DateTime ShareDate { get; set; }
        public ShareProfilVia ShareVia { get; set; }
        public Guid TheSharerUserId { get; set; }
        public Guid TheSharedProviderId { get; set; }
    }
}

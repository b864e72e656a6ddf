/*
 * Pairs a user id and a UserType with NewCanDoCatIds, a list of integer category ids.
 */
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using System;
using System.Collections.Generic;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.CanDo
{
    public class PutCanDoRequest
    {
        public Guid UserId { get; set; }
        public UserType UserType { get; set; }
        public List<int> NewCanDoCatIds { get; set; }
    }
}

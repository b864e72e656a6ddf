/*
 * Names the provider, by Guid, and the client demand, by int id, involved in an unlock.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.ServicePayCoinDTOs
{
    public class UnlockClientDemandRequest
    {
        public Guid ProviderId { get; set; }
        public int ClientDemandId { get; set; }
    }
}

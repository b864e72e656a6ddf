/*
 * Holds one address record with its status, type, text parts and coordinates, all settable with no
 * checks.
 */
using System;

namespace Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate
{
    public class Address
    {
        public int Id { get; set; }
        public AddressStatus Status { get; set; }
        public AddressType Type { get; set; }
        public string FullAddress { get; set; }
        public string Country { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        /// <summary>
        /// Doubles with no range check, so an unset coordinate reads 0.
        /// </summary>
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}

/*
 * Describes one address item: an integer id, AddressStatus and AddressType enums from the user
 * aggregate, text fields from the full address down to the state, and latitude and longitude as
 * doubles.
 */
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Address
{
    public class PutAddressItemRequest
    {
        public int Id { get; set; }
        public AddressStatus Status { get; set; }
        public AddressType Type { get; set; }
        public string FullAddress { get; set; }
        public string Country { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}

/*
 * Serves as the base summary for ProviderItemResponse and BoostProviderItemResponse: an id, name,
 * picture URI, a double rate and an integer DistancePerKM.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider
{
    public class ProviderItem
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string PictureURI { get; set; }
        public double Rate { get; set; }
        public int DistancePerKM { get; set; }
    }
}

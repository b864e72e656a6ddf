/*
 * Flattens a provider profile response, a service category and call details into one display item.
 * The full constructor copies fields from the response and picks out the profile picture; the
 * empty constructor leaves every property at its default.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;

namespace Bridario.MobileApp.Client.ClientApp.Models
{
    public class ProviderRecentCalledItem
    {
        public ProviderRecentCalledItem() { }

        public ProviderRecentCalledItem(
            ProviderProfileResponse provider, 
            ServiceCategory serviceCat, 
            int callId,
            bool isAlreadyRated)
        {
            // provider must not be null, and neither may its Pictures collection, or
            // FirstOrDefault throws before any later property is set.
            Id = provider.Id;
            Name = provider.Name;
            // Left null when the provider has no profile picture, since FirstOrDefault returns null
            // and .URI is read from it conditionally.
            Picture = provider.Pictures
                .FirstOrDefault(p => p.Type == PictureType.ProfilePicture)?.URI;
            // The rate is the provider's FinalRate, taken as it stands with no rounding.
            ProviderRate = provider.FinalRate;
            ServiceCat = serviceCat;
            // callId and isAlreadyRated come from the caller rather than the response and are
            // stored unchanged.
            CallId = callId;
            IsAlreadyRated = isAlreadyRated;
            FullAddress = provider.FullAddress;
            OtherServices = provider.OtherServices;
        }

        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Picture { get; set; }
        public double ProviderRate { get; set; }
        public ServiceCategory ServiceCat { get; set; }
        public string FullAddress { get; set; }
        public int CallId { get; set; }
        public bool IsAlreadyRated { get; set; }
        public IEnumerable<ServiceCategory> OtherServices { get; set; }

    }
}

/*
 * Gathers a provider's profile into one object: identity and contact fields, status enums, flags
 * about the viewing user such as favourite, rated-before and able-to-rate, statistics counters,
 * four per-criterion rate doubles, and collections of pictures, rates, other service categories
 * and skill tags.
 */
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Rate;
using System;
using System.Collections.Generic;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider
{
    public class ProviderProfileResponse
    {
        public Guid Id { get; set; }
        public bool IsFavourised { get; set; }
        public bool IsUserRatedBefore { get; set; }
        public string Name { get; set; }
        public string PhoneNumber { get; set; }
        public string FullAddress { get; set; }
        public string SkillsDescription { get; set; }
        public string Certafication { get; set; }
        public UserYearExperience YearExperience { get; set; }
        public IdentityStatus IdentityStatus { get; set; }
        public CertifiedStatus CertifiedStatus { get; set; }
        public DateTime CreatedDate { get; set; }
        public bool IsAbleToRate { get; set; }

        //User Stat
        public double FinalRate { get; set; }
        public int TotalCalls { get; set; }
        public int TotalComments { get; set; }
        public int TotalVisitProfile { get; set; }
        public int TotalMessages { get; set; }
        public int TotalRates { get; set; }
        public double QualityServiceRate { get; set; }
        public double ServiceCostRate { get; set; }
        public double PonctualityRate { get; set; }
        public double PolitenessRate { get; set; }

        //Multiple Items
        //Images
        public IEnumerable<Core.AggregateModels.ClientAggregateModels.UserAggregate.Picture> Pictures { get; set; }
       
        //User Rates
        public IEnumerable<GetRateItemResponse> Rates { get; set; }

        //Other services
        public IEnumerable<ServiceCategory> OtherServices { get; set; }

        //SkillsTags
        public IEnumerable<string> SkillsTags { get; set; }
    }
}

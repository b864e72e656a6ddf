/*
 * Reply to a user update that returns the profile fields, the status enums and the experience data
 * as they stand after the change.
 */
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs
{
    public class PutUserResponse
    {
        public Guid Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// These two dates are nullable, so a value absent from the JSON stays null instead of
        /// becoming DateTime.MinValue.
        /// </summary>
        public DateTime? Birthday { get; set; }
        public DateTime? UpdatedDate { get; set; }
        public Gender Gender { get; set; }
        public AccountStatus AccountStatus { get; set; }
        public ConnectivityState ConnectivityState { get; set; }

        /// <summary>
        /// UserType and the three status enums below are separate values, and no rule linking them
        /// is applied in this type.
        /// </summary>
        public UserType Type { get; set; }
        public IdentityStatus IdentityStatus { get; set; }
        public CertifiedStatus CertifiedStatus { get; set; }
        public ProfileConfStatus ProfileConfStatus { get; set; }

        public string SkillsDescription { get; set; }
        public string Certafication { get; set; }
        public UserYearExperience YearExperience { get; set; }
    }
}

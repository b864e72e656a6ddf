/*
 * Short form of a user fetched by id: Guid, display name, profile picture string, UserType and
 * phone number.
 */
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs
{
    public class GetUserAbbreviatedByIdResponse
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string ProfilePicture { get; set; }
        public UserType Type { get; set; }
        public string PhoneNumber { get; set; }
    }
}

/*
 * Gathers the fields sent to create a user account: names, phone, email, an AppleId string, an
 * optional picture, the UserType, an address and the chosen category ids.
 */
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using System.Collections.Generic;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTO.Auth.SignUpOTP
{
    public class SignUpUserRequest
    {
        public string PhoneNumber { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string AppleId { get; set; }
        /// <summary>
        /// Raw picture bytes and a PictureURI string can both be set; nothing here requires either
        /// one or stops both being filled.
        /// </summary>
        public byte[] Picture { get; set; }
        public string PictureURI { get; set; }
        public UserType Type { get; set; }
        public Address Address { get; set; }
        /// <summary>
        /// Category ids are plain ints; the list can be null or empty, and neither case is rejected
        /// here.
        /// </summary>
        public List<int> SelectedCategoriesId { get; set; }
    }
}

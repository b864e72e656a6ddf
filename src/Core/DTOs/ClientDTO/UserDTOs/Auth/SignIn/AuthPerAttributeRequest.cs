/*
 * Builds a sign-in request from one attribute string and an AuthType; because it inherits
 * SignInBase, construction also fills in the device and app version fields.
 */
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Auth.SignIn
{
    public class AuthPerAttributeRequest : SignInBase
    {
        public AuthPerAttributeRequest(string attribute, AuthType authType)
        {
            Attribute = attribute;
            AuthType = authType;
        }

        public string Attribute { get; set; }
        public AuthType AuthType { get; set; }
    }
}

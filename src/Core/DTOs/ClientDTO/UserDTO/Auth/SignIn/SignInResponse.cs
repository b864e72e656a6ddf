/*
 * Holds the reply to a sign-in call: the signed-in User together with an access token and its
 * expiry.
 */
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.Models;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTO.Auth.SignIn
{
    public class SignInResponse
    {
        public User User { get; set; }
        public TokenProperties AccessToken { get; set; }
    }
}

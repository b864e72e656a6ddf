/*
 * Has the same shape as the sign-in reply: the created User plus its access token with an expiry
 * date.
 */
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.Models;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTO.Auth.SignUpOTP
{
    public class SignUpUserResponse
    {
        public User User { get; set; }
        public TokenProperties AccessToken { get; set; }
    }
}

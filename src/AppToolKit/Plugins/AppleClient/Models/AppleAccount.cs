/*
 * Holds the fields an Apple sign-in returns; AppleLoginAsync copies Email, Name and UserId into
 * ThirdPartyAuthInfo.
 */
namespace Bridario.MobileApp.Client.AppToolKit.Plugins.AppleClient.Models
{
    public class AppleAccount
    {
        public string Email { get; set; }
        public string Name { get; set; }
        public string Token { get; set; }
        public string RealUserStatus { get; set; }
        public string UserId { get; set; }
    }
}

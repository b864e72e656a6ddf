/*
 * Carries the profile data the sign-in helpers return; only the Apple helper fills AppleId, and
 * Facebook and Google leave it null.
 */
namespace Bridario.MobileApp.Client.AppToolKit.Models
{
    public class ThirdPartyAuthInfo
    {
        public string Name { get; set; }
        public string Email { get; set; }
        public string ProfilePicURI { get; set; }
        public string AppleId { get; set; }
    }
}

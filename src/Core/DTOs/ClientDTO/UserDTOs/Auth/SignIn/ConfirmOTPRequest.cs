/*
 * Holds a phone number, code, AppleId and email, all set through the constructor; the SignInBase
 * constructor runs first and fills in the device fields.
 */
namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Auth.SignIn
{
    public class ConfirmOTPRequest : SignInBase
    {
        public ConfirmOTPRequest(string phoneNumber, string codeOTP, string appleId, string email)
        {
            PhoneNumber = phoneNumber;
            CodeOTP = codeOTP;
            AppleId = appleId;
            Email = email;
        }

        public string PhoneNumber { get; set; }
        public string CodeOTP { get; set; }
        public string AppleId { get; set; }
        public string Email { get; set; }
    }
}

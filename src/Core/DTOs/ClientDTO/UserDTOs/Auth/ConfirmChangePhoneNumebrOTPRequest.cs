/*
 * Carries the previous and new phone numbers together with the CodeOTP value that confirms the
 * change.
 */
namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Auth
{
    public class ConfirmChangePhoneNumebrOTPRequest
    {
        public string PreviousPhoneNumber { get; set; }
        public string NewPhoneNumber { get; set; }
        public string CodeOTP { get; set; }
    }
}

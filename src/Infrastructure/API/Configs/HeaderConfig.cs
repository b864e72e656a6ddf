/*
 * Keeps header secret strings as static properties, grouped by area. BaseHeader, the two OTP
 * headers and the two auth-per headers have setters and can be replaced at runtime.
 * RenewTokenSecret and the two change-phone-number secrets are get-only and fixed when the type is
 * first initialized.
 */
namespace Bridario.MobileApp.Client.Infrastructure.API.Configs
{
    public static class HeaderConfig
    {
        #region base
        public static string BaseHeader { get; set; } = "<BASE_HEADER_SECRET>";
        #endregion

        #region Profile
        public static string RequestOTPSecretHeader { get; set; } = "<REQUEST_OTP_HEADER_SECRET>";
        public static string ConfirmOTPSecretHeader { get; set; } = "<CONFIRM_OTP_HEADER_SECRET>";
        #endregion

        #region Auth with headers
        public static string PreviousModelSecret { get; set; } = "<AUTH_PER_PREVIOUS_HEADER_SECRET>";
        public static string AuthPerAttributeSecretHeader { get; set; } = "<AUTH_PER_ATTRIBUTE_HEADER_SECRET>";
        public static string RenewTokenSecret { get; } = "<RENEW_TOKEN_SECRET>";
        #endregion

        #region Profile
        public static string RequestChangePhoneNumberOTPSecret { get; } = "<REQUEST_CHANGE_PHONE_NUMBER_OTP_SECRET>";
        public static string ConfirmChangePhoneNumberOTPSecret { get; } = "<CONFIRM_CHANGE_PHONE_NUMBER_OTP_SECRET>";
        #endregion
    }
}

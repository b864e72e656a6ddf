/*
 * A static holder for data collected during sign-up and shared across the sign-up screens.
 * InitAuthInfo clears any values left by an earlier attempt.
 */
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using System.Collections.Generic;

namespace Bridario.MobileApp.Client.ClientApp.Configs
{
    public static class AppConfigAuth
    {
        // SignUp Config
        public static string User_PhoneNumber { get; set; }
        public static string User_FirstName { get; set; }
        public static string User_LastName { get; set; }
        public static string User_AppleId { get; set; }
        public static string User_Email { get; set; }
        public static byte[] User_Picture { get; set; }
        public static string User_PictureURI { get; set; }
        public static UserType User_Type { get; set; }
        public static Address Address { get; set; }
        public static List<int> SelectedCategoriesId { get; set; }
        public static bool IsThirdPartySignUp { get; set; }

        //set Whether the identifier of the user is registered or not.

        public static bool? IsUserExist { get; set; }

        // Init Singup step one User
        public static void InitAuthInfo()
        {
            // Name and phone fields reset to empty strings, while the Apple id, email and picture
            // fields reset to null, so code that reads them sees empty strings for the first group
            // and null for the second.
            User_PhoneNumber = string.Empty;
            User_FirstName = string.Empty;
            User_LastName = string.Empty;
            User_AppleId = null;
            User_Email = null;
            User_Picture = null;
            User_PictureURI = null;
            IsThirdPartySignUp = false;
            IsUserExist = null;
            User_Type = UserType.None;
            // Fresh instances replace the old ones. Before the first reset these two are null;
            // afterwards they stay non-null until reassigned.
            Address = new Address();
            SelectedCategoriesId = new List<int>(); 
        }
    }
}

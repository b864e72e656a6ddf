/*
 * A static store for the signed-in user, the temporary-account flag, the access token and the
 * categories. InitUserAsync and InitUserToken load the user and the token through UserServices and
 * replace the stored values only when the result is not null. RestCurrentUser puts all four back
 * to fresh, empty instances.
 */
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.Models;
using System.Threading.Tasks;
using System.Collections.Generic;


namespace Bridario.MobileApp.Client.ClientApp.Configs
{
    public static class AppConfigCurrentUser
    {
        #region current user

        public static User CurrentUser { get; set; } = new User();
        public static bool IsTempAccount { get; set; } = false;
        public static TokenProperties AccessToken { get; set; } = new TokenProperties();
        public static List<ServiceCategory> Categories { get; set; } = new List<ServiceCategory>();

        #endregion

        public static async void SetCurrentUserAsTempUser()
        {
            // This fills the existing CurrentUser object in place instead of replacing it. Fields
            // not set here keep their earlier values, and any holder of the same reference sees
            // the change. The empty Guid id is the value RenewTokenJob treats as having no user to
            // renew for.
            CurrentUser.Id = System.Guid.Empty;
            IsTempAccount = true;
            CurrentUser.FirstName = "Foulan";
            CurrentUser.LastName = "Foulani";
            CurrentUser.PhoneNumber = "Foulani";
            CurrentUser.Pictures = new List<Picture>() { new Picture() { Type = PictureType.ProfilePicture, URI = "https://storage.example/userpictures/7e706ff9-a6b4-4944-b6ce-a585b765f010.jpg" } };
            CurrentUser.Addresses = new List<Address>() { new Address()
            {
                FullAddress = "Tunis, Tunisia",
                Longitude = 10.19072d,
                Latitude = 36.796292d,
                Status = AddressStatus.Current
            } };
            CurrentUser.Type = UserType.User;
        }

        private static async void SetAddress()
        {
            var add = await GlobalServices.GetCurrentAddressAsnyc(true);
            // A result is dropped if either coordinate is exactly 0, for example latitude 36.8
            // with longitude 0. Otherwise it becomes the only address and is marked current.
            if (add != null && add.Longitude != 0 && add.Latitude != 0)
            {
                add.Status = AddressStatus.Current;
                CurrentUser.Addresses = new List<Address>() { add };
            }
        }

        public static async Task<bool> InitUserAsync()
        {
            var user = await UserServices.GetUserAsync(false);
            // On null, the previous CurrentUser and flag stay as they were and false is returned.
            if (user != null)
            {
                CurrentUser = user;
                IsTempAccount = false;
                return true;
            }
            return false;

        }

        public static async Task<bool> InitUserToken()
        {
            var token = await UserServices.GetUserTokenAsync();
            if (token != null)
            {
                AccessToken = token;
                return true;
            }
            return false;
        }

        public static void RestCurrentUser()
        {
            CurrentUser = new User();
            IsTempAccount = false;
            AccessToken = new TokenProperties();
            Categories = new List<ServiceCategory>();
        }
    }
}

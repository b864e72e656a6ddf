/*
 * Switches the app into a temporary-user session and lands on the home page. Any exception is
 * tracked and not rethrown, so callers see a normal return even on failure.
 */
using System;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.ClientApp.Services
{
    #region GlobalServices
    public static class GlobalServices
    {
        #region Temp User
        public static async Task SignInAsTempUserAsync()
        {
            try
            {
                // The temp user is set before the home page is built. The earlier stack is removed
                // only after the push, keyed on the home page's name, so a page is always on
                // screen.
                AppConfigCurrentUser.SetCurrentUserAsTempUser();
                await Application.Current.MainPage.Navigation.PushAsync(new HomePage(), true);
                NavigationServices.RemoveAllPreviousNavigationStack(nameof(HomePage));
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(GlobalServices), nameof(SignInAsTempUserAsync));
            }
        }
        #endregion
    }
    #endregion
}

/*
 * Shows a flyout page and starts a background check of the current user. A user whose type is not
 * UserType.User and whose identity is NotConfirmed gets a VerifyIdentityPage pushed after a delay,
 * and any failure is reported to TrackServices.
 */
using System;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageFlyout;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProviderHomePage : FlyoutPage
    {
        #region instance of class
        public ProviderHomePage()
        {
            InitializeComponent();
            // As async void, this returns at its first await, so construction finishes before the
            // user is fetched.
            InitProfilVerifIdenity();
        }
        #endregion

        #region properties
        #endregion

        #region methodes
        private async void InitProfilVerifIdenity()
        {
            try
            {
                var currentUser = await UserServices.GetUserAsync(false);

                if (currentUser.Type != UserType.User && currentUser.IdentityStatus == IdentityStatus.NotConfirmed)
                {
                    // Task.Delay counts milliseconds, so this waits two minutes while the page
                    // stays usable.
                    await Task.Delay(120000);
                    // Pushes onto the app's main page navigation, not this page's own Navigation.
                    await App.Current.MainPage.Navigation.PushAsync(new VerifyIdentityPage());
                }

            }
            catch (Exception ex)
            {

                // No caller can observe exceptions from an async void method, so fetch or
                // navigation failures are logged here.
                TrackServices.TrackException(ex, nameof(ProviderHomePage), nameof(InitProfilVerifIdenity));
            }
        }

        #endregion

    }
}

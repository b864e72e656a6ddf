/*
 * Finishes the profile flow once the user picks a type. GoToNextStep rejects UserType.None and
 * stores the choice in AppConfigAuth.User_Type. It also sets the "IsFirstSignUp" preference to
 * true, then navigates by type. A plain user lands on HomePage with the earlier pages removed. Any
 * other type goes to Choose_Service_Categories_Page to pick service categories.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page;
using Bridario.MobileApp.Client.ClientApp.Views.SharedPages;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using AppServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.AuthViewModels._2_Setup_Profile_ViewModels.Widgets_ViewModels
{
    public class Setup_User_Type_ViewModel : BaseViewModel
    {
        #region public field
        private Command goToNextStep;
        private UserType userType;
        #endregion

        public Setup_User_Type_ViewModel()
        {
            GoToNextStep = new Command(async () =>
            {
                try
                {
                    // None means nothing was selected, so a warning is shown and nothing is
                    // stored.
                    if (UserType.Equals(UserType.None))
                    {
                        await AppServices.ToastServices.DisplayToastAsync(Resources["You_must_select_user_type"], AppToolKit.Enums.InfoType.Warrning);
                        return;
                    }
                    AppConfigAuth.User_Type = UserType;
                    // Written for both branches, before any navigation happens.
                    Preferences.Set("IsFirstSignUp", true);

                    if (UserType.Equals(UserType.User))
                    {
                        //Goto HomePage Redirecting The User To HomePage Which Permit To The User To Change Via Bottom Tabbed Nav

                        IsRunning = true;

                        await Task.Delay(50);

                        // Only this branch clears the temporary-account flag; the other branch
                        // leaves it unchanged.
                        AppConfigCurrentUser.IsTempAccount = false;
                        await Application.Current.MainPage.Navigation.PushAsync(new HomePage());

                        IsRunning = false;
                        // Runs after HomePage is pushed, with HomePage's name, so the trimming
                        // happens once HomePage is already on the stack.
                        AppServices.NavigationServices.RemoveAllPreviousNavigationStack(nameof(HomePage));
                        IsRunning = false;
                    }
                    else
                    {
                        //Goto Choose_Service_Categories_Page To Ask Professional To Choose Where Is Specialities
                        await Application.Current.MainPage.Navigation.PushAsync(new Choose_Service_Categories_Page());
                    }
                }
                catch (Exception ex)
                {
                    IsRunning = false;
                    await AppServices.ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], AppToolKit.Enums.InfoType.Error);
                    AppServices.TrackServices.TrackException(ex, nameof(Setup_User_Type_ViewModel), nameof(GoToNextStep));
                }
            });
        }
        public Command GoToNextStep { get => goToNextStep; set => SetProperty(ref goToNextStep, value); }
        public UserType UserType { get => userType; set => SetProperty(ref userType, value); }
    }
}

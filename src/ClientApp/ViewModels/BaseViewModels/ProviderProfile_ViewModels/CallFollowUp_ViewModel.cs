/*
 * Records the outcome of a call to a provider. Each of the two commands closes the follow-up page
 * and then stores the call's matching status: Matched on success, NotMatchedYet on failure. The
 * call id comes from the static CallFollowUpPage.CallId. The failure path also closes a provider
 * profile page that sits directly beneath, so the user lands one screen further back. Navigation
 * always runs before the status update, so a failed update leaves the page already closed, and the
 * exception is only sent to tracking.
 */
using System;
using Xamarin.Forms;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels;
using Bridario.MobileApp.Client.ClientApp.Models;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProviderProfile_Page;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider;
using AppServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProviderProfile_ViewModels
{
    public class CallFollowUp_ViewModel : BaseViewModel
    {
        #region Params

        private ProviderRecentCalledItem provider;
        public ProviderRecentCalledItem Provider
        {
            get { return provider; }
            set { SetProperty(ref provider, value); }
        }


        private Command gotProviderSuccessCommand;
        public Command GotProviderSuccessCommand
        {
            get { return gotProviderSuccessCommand; }
            set { SetProperty(ref gotProviderSuccessCommand, value); }
        }


        private Command gotProviderFailureCommand;
        public Command GotProviderFailureCommand
        {
            get { return gotProviderFailureCommand; }
            set { SetProperty(ref gotProviderFailureCommand, value); }
        }
        #endregion

        #region Constructor
        public CallFollowUp_ViewModel()
        {
            GotProviderSuccessCommand = new Command(async () =>
            {
                try
                {
                    // The page is closed first; because the call id is a static on the page type,
                    // it is still readable after the pop.
                    await Application.Current.MainPage.Navigation.PopAsync();
                    await UserServices.PutMatchingStatusAsync(CallFollowUpPage.CallId, MatchingStatus.Matched);
                }
                catch (Exception ex)
                {
                    AppServices.TrackServices.TrackException(ex, "CallFollowUp_ViewModel", "GotProviderSuccessCommand");
                }
            });

            GotProviderFailureCommand = new Command(async () =>
            {
                try
                {
                    await Application.Current.MainPage.Navigation.PopAsync();

                    // After the first pop, the last stack entry is the page now on screen. Only
                    // when that is a provider profile page is it popped as well; otherwise the
                    // user stays on the page the follow-up was opened from.
                    if (Application.Current.MainPage.Navigation.NavigationStack[Application.Current.MainPage.Navigation.NavigationStack.Count - 1] is ProviderProfile_Page)
                    {
                        await Application.Current.MainPage.Navigation.PopAsync();
                    }
                    await UserServices.PutMatchingStatusAsync(CallFollowUpPage.CallId, MatchingStatus.NotMatchedYet);
                }
                catch (Exception ex)
                {
                    AppServices.TrackServices.TrackException(ex, "CallFollowUp_ViewModel", "GotProviderFailureCommand");
                }
            });
        }
        #endregion
    }
}

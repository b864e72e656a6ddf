/*
 * Sends the sign-up request once an address is known. GoToNextStep builds a SignUpUserRequest from
 * the values that earlier steps stored in AppConfigAuth, calls UserServices.SignUpAsync, and
 * advances Setup_Profile_Page only on success. The address comes from one of two paths:
 * EnterLocalisationCommand opens a full-size map in a bottom sheet, and GetCurrentLocationCommand
 * asks for the device's current address. Both paths store the address in AppConfigAuth.Address and
 * then run GoToNextStep directly, so choosing an address starts sign-up with no further tap.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.ClientApp.Views.AuthPages._2_Setup_Profile;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTO.Auth.SignUpOTP;
using System;
using Xamarin.Forms;
using AppServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.AuthViewModels._2_Setup_Profile_ViewModels.Widgets_ViewModels
{
    public class Setup_User_Localisation_ViewModel : BaseViewModel
    {
        #region public field
        private Command goToNextStep;
        private Command getCurrentLocationCommand;
        private Command enterLocalisationCommand;
        #endregion

        public Setup_User_Localisation_ViewModel()
        {
            GoToNextStep = new Command(async () =>
            {
                try
                {
                    // Every field except Type is read from AppConfigAuth at the moment of the
                    // call. Type is always UserType.User in this request.
                    SignUpUserRequest signUpUser = new SignUpUserRequest
                    {
                        FirstName = ClientApp.Configs.AppConfigAuth.User_FirstName,
                        LastName = ClientApp.Configs.AppConfigAuth.User_LastName,
                        Email = ClientApp.Configs.AppConfigAuth.User_Email,
                        AppleId = ClientApp.Configs.AppConfigAuth.User_AppleId,
                        Address = ClientApp.Configs.AppConfigAuth.Address,
                        PhoneNumber = ClientApp.Configs.AppConfigAuth.User_PhoneNumber,
                        Picture = ClientApp.Configs.AppConfigAuth.User_Picture,
                        PictureURI = ClientApp.Configs.AppConfigAuth.User_PictureURI,
                        Type = UserType.User,
                    };
                    
                    var result = await UserServices.SignUpAsync(signUpUser);

                    // A false result leaves the user on this step with a warning toast.
                    if (result)
                    {
                        Setup_Profile_Page.GoToNextStep_Command.Execute(null);
                    }
                    else
                    {
                        await AppServices.ToastServices.DisplayToastAsync(Resources["something_goes_wrong"], AppToolKit.Enums.InfoType.Warrning);
                    }
                    IsRunning = false;
                }
                catch (Exception ex)
                {
                    IsRunning = false;
                    // Exceptions are only tracked here; no toast is shown to the user.
                    AppServices.TrackServices.TrackException(ex, nameof(Setup_User_Localisation_ViewModel), nameof(GoToNextStep));
                }
            });

            // The BottomSheet must be passed as the command parameter; the map view's callback
            // receives the chosen address.
            EnterLocalisationCommand = new Command<BottomSheet>(
                async (BottomSheet bottomSheet) =>
            {
                await bottomSheet.OpenSheetAsync(Dimensions.BOTTOM_SHEET_SIZE_FULL_SIZE, new MapView(AppToolKit.Enums.MapViewType.SignUp, async (address) =>
                {
                    try
                    {
                        // The address is stored before the sheet closes, so GoToNextStep reads the
                        // new value when it builds the request.
                        ClientApp.Configs.AppConfigAuth.Address = address;
                        await bottomSheet.CloseSheetAsync(true);
                        GoToNextStep.Execute(null);
                    }
                    catch (Exception ex)
                    {
                        await AppServices.ToastServices.DisplayToastAsync(AppServices.LanguageServices.Instance.Resources["something_goes_wrong"], AppToolKit.Enums.InfoType.Error);
                        AppServices.TrackServices.TrackException(ex, nameof(Setup_User_Localisation_ViewModel), nameof(EnterLocalisationCommand));
                    }

                }, true), true);
            });

            GetCurrentLocationCommand = new Command(async () =>
            {
                try
                {
                    IsRunning = true;
                    // The true argument is passed through to GlobalServices unchanged.
                    ClientApp.Configs.AppConfigAuth.Address = await AppServices.GlobalServices.GetCurrentAddressAsnyc(true);
                    IsRunning = false;
                    // A null address does not start sign-up, and the user stays on this step
                    // without a message.
                    if (ClientApp.Configs.AppConfigAuth.Address != null)
                    {
                        GoToNextStep.Execute(null);
                    }
                }
                catch (Exception ex)
                {
                    IsRunning = false;
                    await AppServices.ToastServices.DisplayToastAsync(AppServices.LanguageServices.Instance.Resources["something_goes_wrong"], AppToolKit.Enums.InfoType.Error);
                    AppServices.TrackServices.TrackException(ex, nameof(Setup_User_Localisation_ViewModel), nameof(GetCurrentLocationCommand));
                }
            });
        }

        public Command GoToNextStep { get => goToNextStep; set => SetProperty(ref goToNextStep, value); }
        public Command GetCurrentLocationCommand { get => getCurrentLocationCommand; set => SetProperty(ref getCurrentLocationCommand, value); }
        public Command EnterLocalisationCommand { get => enterLocalisationCommand; set => SetProperty(ref enterLocalisationCommand, value); }
    }
}

/*
 * Runs the one-time-code step of profile setup. Construction starts a 30-second countdown that
 * keeps resend disabled, and copies the phone number from AppConfigAuth. GoToNextStep reads the
 * typed code from OTP_View and confirms it with the phone number, Apple id and email from
 * AppConfigAuth. An existing user is logged straight in; a new user moves on to the next setup
 * step. ResendCommand asks for a new code and restarts the countdown. Each timer tick lowers the
 * counter, shows it as two digits, and re-enables resend at zero.
 */
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.Views.AuthPages._2_Setup_Profile;
using Bridario.MobileApp.Client.ClientApp.Views.AuthPages._2_Setup_Profile.Widgets;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using AppServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.AuthViewModels._2_Setup_Profile_ViewModels.Widgets_ViewModels
{
    public class OTP_ViewModel : BaseViewModel
    {
        #region public field
        private Command goToNextStep;
        private string userPhoneNumber;
        private string countdown;
        private Command resendCommand;
        private Color resendTextColor;
        private bool isResendEnable;
        #endregion

        #region private field
        /// <summary>
        /// Replaced by a new instance on each EnableTimer call; the tick handler and the resend
        /// catch stop whichever instance is current.
        /// </summary>
        System.Timers.Timer _timer = null;
        /// <summary>
        /// Seconds left before resend is allowed; EnableTimer sets it to 30 and each tick lowers it
        /// by one.
        /// </summary>
        private int _countSeconds = 0;
        #endregion

        #region ctor
        public OTP_ViewModel()
        {
            // Resend stays disabled for the first 30 seconds after this view model is created.
            EnableTimer();
            GoToNextStep = new Command(() =>
            {
                // The work is queued on the main thread, so Execute returns before the
                // confirmation finishes.
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        // The code comes from a static member of OTP_View, not a bound property.
                        // Fewer than 4 characters shows a warning and stops before any network
                        // call. A null code throws here and ends in the generic error toast.
                        if (OTP_View.OtpCode.Length < 4)
                        {
                            await AppServices.ToastServices.DisplayToastAsync(AppServices.LanguageServices.Instance.Resources["must_fill_otp_code"], InfoType.Warrning);
                            return;
                        }

                       IsRunning = true;
                        if (await Services.ClientServices.AuthServices.ConfirmOTPAsync(UserPhoneNumber, OTP_View.OtpCode, AppConfigAuth.User_AppleId, AppConfigAuth.User_Email))
                        {
                            // IsUserExist is nullable, so reading Value with no value throws and
                            // lands in the catch below.
                            if (AppConfigAuth.IsUserExist.Value)
                            {
                                AppConfigCurrentUser.IsTempAccount = false;
                                await AppServices.GlobalServices.InitNavigationAsync();
                                AppServices.TrackServices.TrackEvent("User Logged In", nameof(OTP_ViewModel), nameof(GoToNextStep), true);
                            }
                            else
                            {
                                // A new account goes on through the setup pages by way of the
                                // page's static step command.
                                Setup_Profile_Page.GoToNextStep_Command.Execute(null);
                            }
                        }
                        else
                        {
                            //Display a message to the user if an error occured
                            await AppServices.ToastServices.DisplayToastAsync(AppServices.LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                        }

                        // IsRunning is cleared whether the code was accepted or rejected; the
                        // catch clears it for exceptions.
                        IsRunning = false;
                    }
                    catch (Exception ex)
                    {
                        IsRunning = false;
                        await AppServices.ToastServices.DisplayToastAsync(AppServices.LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                        AppServices.TrackServices.TrackException(ex, nameof(OTP_ViewModel), nameof(GoToNextStep));
                    }
                });
            });

            ResendCommand = new Command(async () =>
            {
                try
                {
                    // Taps that arrive while a resend request is still in flight are ignored.
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        //Enable The Timer
                        EnableTimer();

                        ResendTextColor = Color.FromHex("#B0A8B9");

                        // A false result only shows a toast; the countdown keeps running, so
                        // resend re-enables 30 seconds later.
                        var result = await Services.ClientServices.AuthServices.RequestOTPAsync(UserPhoneNumber);
                        if (!result)
                        {
                            await AppServices.ToastServices.DisplayToastAsync(AppServices.LanguageServices.Instance.Resources["problem_serverside_otp"], InfoType.Error);
                        }
                        IsBusy = false;
                    }

                }
                catch (Exception ex)
                {
                    // On an exception the countdown is cancelled and resend is enabled at once, so
                    // the user can try again without waiting.
                    _timer.Stop();
                    Countdown = "30";
                    IsResendEnable = true;
                    ResendTextColor = Color.FromHex("#FFCC09");

                    await AppServices.ToastServices.DisplayToastAsync(AppServices.LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                    IsBusy = false;
                    AppServices.TrackServices.TrackException(ex, nameof(OTP_ViewModel), nameof(ResendCommand));
                }
            });
            // Copied once at construction; later changes to AppConfigAuth are not reflected here.
            UserPhoneNumber = AppConfigAuth.User_PhoneNumber;
        }
        #endregion

        public Command GoToNextStep { get => goToNextStep; set => SetProperty(ref goToNextStep, value); }
        public string UserPhoneNumber { get => userPhoneNumber; set => SetProperty(ref userPhoneNumber, value); }
        public string Countdown { get => countdown; set => SetProperty(ref countdown, value); }
        public Command ResendCommand { get => resendCommand; set => SetProperty(ref resendCommand, value); }
        public Color ResendTextColor { get => resendTextColor; set => SetProperty(ref resendTextColor, value); }
        public bool IsResendEnable { get => isResendEnable; set => SetProperty(ref isResendEnable, value); }

        /// <summary>
        /// Puts resend into its disabled state, shows "30", and arms a new one-second timer with 30
        /// seconds left. Any exception here is swallowed.
        /// </summary>
        private void EnableTimer()
        {
            try
            {
                IsResendEnable = false;
                ResendTextColor = Color.FromHex("#B0A8B9");
                Countdown = "30";

                _timer = new System.Timers.Timer();
                _timer.Interval = 1000;
                _timer.Elapsed += _timer_Elapsed;
                _countSeconds = 30;
                _timer.Enabled = true;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs once per second on the timer's callback. Starting from 30, the first tick shows
        /// "29". When the count reaches 9 it shows "09", and at 0 it shows "00", stops the timer
        /// and enables resend.
        /// </summary>
        private void _timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                _countSeconds--;

                var percentagevalue = _countSeconds.ToString();

                // Single digits are padded with a zero so the display is always two characters.
                if (percentagevalue.Length == 1)
                {
                    percentagevalue = "0" + percentagevalue;
                }

                Countdown = percentagevalue;

                if (_countSeconds == 0)
                {
                    _timer.Stop();
                    ResendTextColor = Color.FromHex("#FFCC09");
                    IsResendEnable = true;
                }
            }
            catch (Exception ex)
            {
                AppServices.TrackServices.TrackException(ex, nameof(OTP_ViewModel), "_timer_Elapsed");
            }
        }
    }
}

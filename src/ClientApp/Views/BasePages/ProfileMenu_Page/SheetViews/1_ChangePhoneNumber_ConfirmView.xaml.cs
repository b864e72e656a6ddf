/*
 * Collects a one-time code typed one character at a time into four entries, runs a 30-second
 * countdown before enabling `resendLabel`, and sends the phone number and code for confirmation.
 * Every entry's TextChanged handler rebuilds `OtpCode` by joining all four entries' text. The
 * first three handlers also attach a behaviour that moves focus to the next entry after one
 * character. The constructor stores the number and calls `InitPage`, which sets the binding
 * context, starts the timer and resets the entries. `Validate_Clicked` submits the current
 * `OtpCode` and shows a busy state through `ProfilePage_ViewModel.SetIsRunningCommand` while it
 * waits.
 */
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using System;
using System.Timers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.SheetViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePhoneNumber_ConfirmView : ContentView
    {
        private System.Timers.Timer _timer;
        private int _countSeconds;
        /// <summary>
        /// Static, so one value is shared by every instance of this view; `InitPage` and every
        /// entry handler overwrite it.
        /// </summary>
        private static string OtpCode { get; set; }
        string PhoneNumber { get; set; }

        public ChangePhoneNumber_ConfirmView(string phoneNumber)
        {
            InitializeComponent();
            PhoneNumber = phoneNumber;
            InitPage();
        }

        private void InitPage()
        {
            // The view model receives the same number passed to the constructor, so bindings and
            // `phoneNumberLabel` show the same value.
            BindingContext = new ChangePhoneNumber_ConfirmViewModel { PhoneNumber = PhoneNumber };
            phoneNumberLabel.Text = PhoneNumber;
            EnableTimer();
            OtpCode = string.Empty;
            // Each entry is set to a space and then to empty so that TextChanged fires twice, even
            // if the entry was already empty. The empty value makes the first two handlers attach
            // their behaviours. The space makes the third handler attach its behaviour. All four
            // handlers then rebuild `OtpCode` as empty.
            firstCase_Entry.Text = " ";
            secondCase_Entry.Text = " ";
            thirdCase_Entry.Text = " ";
            fourthCase_Entry.Text = " ";
            firstCase_Entry.Text = "";
            secondCase_Entry.Text = "";
            thirdCase_Entry.Text = "";
            fourthCase_Entry.Text = "";
        }

        private void firstCase_Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // The behaviour is replaced only when the entry is empty. Clearing first keeps
                // repeated empty events from stacking duplicate behaviours.
                if (firstCase_Entry.Text == null || firstCase_Entry.Text.Length == 0)
                {
                    firstCase_Entry.Behaviors.Clear();
                    firstCase_Entry.Behaviors.Add(new LeoJHarris.FormsPlugin.Abstractions.Helpers.GoToNextEntryOnLengthBehaviour(secondCase_Entry) { CharacterLength = 1 });
                }
                // Text is joined in entry order, and a null Text adds nothing. For example, "4",
                // "7", "" and null give "47".
                OtpCode = firstCase_Entry.Text + secondCase_Entry.Text + thirdCase_Entry.Text + fourthCase_Entry.Text;
            }
            catch (Exception exception)
            {
                AppServices.TrackServices.TrackException(exception, "OTP_View", "firstCase_Entry_TextChanged");
            }
        }

        private void secondCase_Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (secondCase_Entry.Text == null || secondCase_Entry.Text.Length == 0)
                {
                    secondCase_Entry.Behaviors.Clear();
                    secondCase_Entry.Behaviors.Add(new LeoJHarris.FormsPlugin.Abstractions.Helpers.GoToNextEntryOnLengthBehaviour(thirdCase_Entry) { CharacterLength = 1 });
                }
                OtpCode = firstCase_Entry.Text + secondCase_Entry.Text + thirdCase_Entry.Text + fourthCase_Entry.Text;
            }
            catch (Exception exception)
            {
                AppServices.TrackServices.TrackException(exception, "OTP_View", "secondCase_Entry_TextChanged");
            }
        }
        private void thirdCase_Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Unlike the first two handlers, this one checks the new value and attaches the
                // behaviour only when the entry holds text.
                if (e.NewTextValue != null && e.NewTextValue.Length > 0)
                {
                    thirdCase_Entry.Behaviors.Clear();
                    thirdCase_Entry.Behaviors.Add(new LeoJHarris.FormsPlugin.Abstractions.Helpers.GoToNextEntryOnLengthBehaviour(fourthCase_Entry) { CharacterLength = 1 });
                }

                OtpCode = firstCase_Entry.Text + secondCase_Entry.Text + thirdCase_Entry.Text + fourthCase_Entry.Text;
            }
            catch (Exception exception)
            {
                AppServices.TrackServices.TrackException(exception, "OTP_View", "thirdCase_Entry_TextChanged");
            }
        }
        private void fourthCase_Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // The last entry has no next entry to move to, so this handler only rebuilds the
                // code.
                OtpCode = firstCase_Entry.Text + secondCase_Entry.Text + thirdCase_Entry.Text + fourthCase_Entry.Text;
            }
            catch (Exception exception)
            {
                AppServices.TrackServices.TrackException(exception, "OTP_View", "fourthCase_Entry_TextChanged");
            }
        }

        /// <summary>
        /// Disables and greys out `resendLabel`, then starts a one-second timer from 30. Each call
        /// creates a new timer and subscribes a new Elapsed handler.
        /// </summary>
        void EnableTimer()
        {
            try
            {
                resendLabel.IsEnabled = false;
                resendLabel.TextColor = Color.FromHex("#B0A8B9");
                countdownLabel.Text = "30";
                _timer = new System.Timers.Timer();
                _timer.Interval = 1000;
                _timer.Elapsed += _timer_Elapsed;
                _countSeconds = 30;
                _timer.Enabled = true;
            }
            catch (Exception exception)
            {
                AppServices.TrackServices.TrackException(exception, "OTP_ViewModel", "EnableTimer");
            }
        }

        private void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // `System.Timers.Timer` raises Elapsed on a worker thread, so the count and label
            // updates run on the main thread.
            Device.InvokeOnMainThreadAsync(() =>
            {
                try
                {
                    _countSeconds--;

                    var secondsString = _countSeconds.ToString();
                    // The value is padded to two digits: 9 becomes "09" and 0 becomes "00", while
                    // 30 down to 10 stay as they are.
                    if (secondsString.Length == 1)
                    {
                        secondsString = "0" + secondsString;
                    }

                    countdownLabel.Text = secondsString;

                    // After 30 ticks the count reaches 0. The timer stops and `resendLabel` is
                    // recoloured and enabled.
                    if (_countSeconds == 0)
                    {
                        _timer.Stop();
                        resendLabel.TextColor = Color.FromHex("#FFCC09");
                        resendLabel.IsEnabled = true;
                    }
                }
                catch (Exception exception)
                {
                    AppServices.TrackServices.TrackException(exception, "OTP_ViewModel", "_timer_Elapsed");
                }
            });
        }

        private async void Validate_Clicked(object sender, EventArgs e)
        {
            try
            {
                ViewModels.BaseViewModels._HomePageViewModels.Widgets_ViewModels.HomePageDetail_ViewModels.ProfilePage_ViewModel.SetIsRunningCommand.Execute(true);
                // Sends whatever `OtpCode` holds at the time of the click, which may have fewer
                // than four characters.
                if (await Services.ClientServices.AuthServices.ConfirmChangePhoneNumberOTPAsync(PhoneNumber, OtpCode))
                {
                    // The busy indicator is switched off before closing the sheet, so it does not
                    // stay on after the view goes away.
                    ViewModels.BaseViewModels._HomePageViewModels.Widgets_ViewModels.HomePageDetail_ViewModels.ProfilePage_ViewModel.SetIsRunningCommand.Execute(false);
                    await Views.BasePages._Home_Page.Widgets.HomePageDetail.TabbedPages.ProfilePage.BottomSheetRef.CloseSheetAsync(true);
                    await AppServices.ToastServices.DisplayToastAsync(AppServices.LanguageServices.Instance.Resources["congratulations_your_phonenumber_successfully"], InfoType.Sucess);
                }
                else
                {
                    // A false result leaves the sheet open, so the user can correct the code and
                    // press validate again.
                    ViewModels.BaseViewModels._HomePageViewModels.Widgets_ViewModels.HomePageDetail_ViewModels.ProfilePage_ViewModel.SetIsRunningCommand.Execute(false);
                    await AppServices.ToastServices.DisplayToastAsync(AppServices.LanguageServices.Instance.Resources["sorry_something_wrong_phonenumber"], InfoType.Error);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the call, the sheet close or the toast turns the busy
                // indicator off, shows a generic error toast and reports the exception.
                ViewModels.BaseViewModels._HomePageViewModels.Widgets_ViewModels.HomePageDetail_ViewModels.ProfilePage_ViewModel.SetIsRunningCommand.Execute(false);
                await AppServices.ToastServices.DisplayToastAsync(AppServices.LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                AppServices.TrackServices.TrackException(ex, "ChangePhoneNumber_ConfirmView", "Validate_Clicked");
            }
        }
    }
}

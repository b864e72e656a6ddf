/*
 * Backs the confirm sheet for a phone number change: one resend command asks AuthServices for a
 * fresh code for PhoneNumber, is guarded by IsBusy, and reports failures through localized toasts.
 */
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
using Bridario.MobileApp.Client.ClientApp.ViewModels;
using System;
using Xamarin.Forms;
using AppServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.SheetViews
{
    /// <summary>
    /// Binding context of the change-phone-number confirm sheet: the texts come from
    /// BaseViewModel; the resend link asks the server for a new code for PhoneNumber.
    /// </summary>
    public class ChangePhoneNumber_ConfirmViewModel : BaseViewModel
    {
        private Command resendCommand;
        /// <summary>
        /// Starting color of the resend link, exposed to the view through ResendTextColor.
        /// </summary>
        private Color resendTextColor = Color.FromHex("#B0A8B9");

        public ChangePhoneNumber_ConfirmViewModel()
        {
            ResendCommand = new Command(async () =>
            {
                try
                {
                    // Taps that arrive while a request is still pending are ignored, so only one
                    // code request runs at a time.
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        var result = await AuthServices.RequestChangePhoneNumberOTPAsync(PhoneNumber);
                        // Any reply other than the exact string "success" counts as a server-side
                        // failure and shows a toast; success shows nothing.
                        if (result != "success")
                        {
                            await AppServices.ToastServices.DisplayToastAsync(AppServices.LanguageServices.Instance.Resources["problem_serverside_otp"], InfoType.Error);
                        }
                        // IsBusy is also cleared in the catch, so the link never stays locked
                        // after an exception.
                        IsBusy = false;
                    }
                }
                catch (Exception ex)
                {
                    IsBusy = false;
                    await AppServices.ToastServices.DisplayToastAsync(AppServices.LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                    // The exception is logged with the class and command names to identify where
                    // it came from.
                    AppServices.TrackServices.TrackException(ex, nameof(ChangePhoneNumber_ConfirmViewModel), nameof(ResendCommand));
                }
            });
        }

        /// <summary>
        /// The new number the code was sent to, set by the sheet.
        /// </summary>
        public string PhoneNumber { get; set; }

        public Command ResendCommand { get => resendCommand; set => SetProperty(ref resendCommand, value); }
        public Color ResendTextColor { get => resendTextColor; set => SetProperty(ref resendTextColor, value); }
    }
}

/*
 * Collects a four-character one-time code typed one character per box and advances the sign-up
 * flow once all four boxes are filled. Focus moves forward through behaviours attached in the
 * constructor and moves backward through the text-changed and backspace handlers. Every handler
 * ends by calling OTP_check, which rebuilds the shared static OtpCode and runs the bound view
 * model's GoToNextStep command when the code reaches four characters. Exceptions in the handlers
 * are reported, not rethrown.
 */
using System;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.ViewModels.AuthViewModels._2_Setup_Profile_ViewModels.Widgets_ViewModels;
using LeoJHarris.FormsPlugin.Abstractions.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.AuthPages._2_Setup_Profile.Widgets
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OTP_View : ContentView
    {
        /// <summary>
        /// Static, so its value is shared by all OTP_View instances; the constructor resets it to
        /// empty, so creating a new view discards any code entered in an earlier one.
        /// </summary>
        public static string OtpCode { get; set; }

        public OTP_View()
        {
            InitializeComponent();

            OtpCode = string.Empty;

            // Each behaviour moves focus to the next box once its box holds one character; the
            // fourth box has none, since filling it completes the code.
            this.firstCase_Entry.Behaviors.Add(new GoToNextEntryOnLengthBehaviour(secondCase_Entry) { CharacterLength = 1 });
            this.secondCase_Entry.Behaviors.Add(new GoToNextEntryOnLengthBehaviour(thirdCase_Entry) { CharacterLength = 1 });
            this.thirdCase_Entry.Behaviors.Add(new GoToNextEntryOnLengthBehaviour(fourthCase_Entry) { CharacterLength = 1 });
        }

        private void firstCase_Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The first box has no earlier box to fall back to, so this handler only rebuilds the
            // code.
            try
            {
                OTP_check();
            }
            catch (Exception ex)
            {
                // Errors from focus changes or the step command are reported through TrackServices
                // with the view and handler names and then swallowed, so they never escape the
                // text event.
                TrackServices.TrackException(ex, nameof(OTP_View), nameof(firstCase_Entry_TextChanged));
            }
        }

        private void secondCase_Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Emptying a box by deleting its character sends focus back one box, letting the
                // user keep correcting leftward.
                if (secondCase_Entry.Text == null || secondCase_Entry.Text.Length == 0)
                    firstCase_Entry.Focus();

                OTP_check();
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(OTP_View), nameof(secondCase_Entry_TextChanged));
            }
        }

        private void thirdCase_Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (thirdCase_Entry.Text == null || thirdCase_Entry.Text.Length == 0)
                    secondCase_Entry.Focus();

                OTP_check();
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(OTP_View), nameof(thirdCase_Entry_TextChanged));
            }
        }

        private void fourthCase_Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (fourthCase_Entry.Text == null || fourthCase_Entry.Text.Length == 0)
                    thirdCase_Entry.Focus();

                OTP_check();
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(OTP_View), nameof(fourthCase_Entry_TextChanged));
            }
        }

        private void secondCase_Entry_OnBackspace(object sender, EventArgs e)
        {
            try
            {
                // Backspace on an already empty box also clears the previous box and focuses it,
                // so one press erases the prior digit instead of only moving the cursor.
                if (secondCase_Entry.Text == null || secondCase_Entry.Text.Length == 0)
                {
                    firstCase_Entry.Text = string.Empty;
                    firstCase_Entry.Focus();
                }
                OTP_check();
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(OTP_View), nameof(secondCase_Entry_OnBackspace));
            }
        }

        private void thirdCase_Entry_OnBackspace(object sender, EventArgs e)
        {
            try
            {
                if (thirdCase_Entry.Text == null || thirdCase_Entry.Text.Length == 0)
                {
                    secondCase_Entry.Text = string.Empty;
                    secondCase_Entry.Focus();
                }
                OTP_check();
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(OTP_View), nameof(thirdCase_Entry_OnBackspace));
            }
        }

        private void fourthCase_Entry_OnBackspace(object sender, EventArgs e)
        {
            try
            {
                if (fourthCase_Entry.Text == null || fourthCase_Entry.Text.Length == 0)
                {
                    thirdCase_Entry.Text = string.Empty;
                    thirdCase_Entry.Focus();
                }
                OTP_check();
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(OTP_View), nameof(fourthCase_Entry_OnBackspace));
            }
        }

        private void OTP_check()
        {
            // A null Text joins as empty, so "1" + "2" + null + "4" gives "124" (length 3) and
            // nothing happens; typing "3" into the third box then gives "1234" and the step runs.
            OtpCode = firstCase_Entry.Text + secondCase_Entry.Text + thirdCase_Entry.Text + fourthCase_Entry.Text;

            // The BindingContext must be an OTP_ViewModel; otherwise the as cast yields null, and
            // the resulting exception is caught and reported by the calling handler.
            if (OtpCode.Length == 4)
                (BindingContext as OTP_ViewModel).GoToNextStep.Execute(null);
        }
    }
}

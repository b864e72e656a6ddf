/*
 * A report-abuse panel where the reason checkboxes act as a single choice and the chosen reason's
 * identifier is written into a description editor. Checking any box unchecks every other box in
 * the list. Tapping a reason's label toggles its box and adds or removes that box's StyleId text
 * in the editor. Sending first passes a permission check keyed "report_URL", then plays a press
 * animation, and creates the report only when the editor holds text.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls.Buttons;
using Bridario.MobileApp.Shared.Entity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportAbuseView : ContentView
    {
        #region PRIVATE VARIABLE

        private PodCastEpisode _podCastEpisode;

        /// <summary>
        /// Expression-bodied, so every read builds a new array of the eleven named checkboxes; both
        /// handlers loop over it to enforce the single choice.
        /// </summary>
        private CheckBox[] CheckBoxes => new[]
        {
            Languagespoliteness_CheckBox,
            Lackseriousness_CheckBox,
            Abusivecontent_CheckBox,
            Nuditysexuallycontent_CheckBox,
            Incidentslitigation_CheckBox,
            Pretendsomeoneelse_CheckBox,
            Hatespeech_CheckBox,
            Fakecontent_CheckBox,
            Fakeaccount_CheckBox,
            Spam_CheckBox,
            Other_CheckBox
        };

        #endregion PRIVATE VARIABLE

        #region VIEW DELEGATE

        public void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                var control = sender as CheckBox;
                switch (control.StyleId)
                {
                    case "Languagespoliteness_CheckBox":
                    case "Lackseriousness_CheckBox":
                    case "Abusivecontent_CheckBox":
                    case "Nuditysexuallycontent_CheckBox":
                    case "Incidentslitigation_CheckBox":
                    case "Pretendsomeoneelse_CheckBox":
                    case "Hatespeech_CheckBox":
                    case "Fakecontent_CheckBox":
                    case "Fakeaccount_CheckBox":
                    case "Spam_CheckBox":
                    case "Other_CheckBox":
                        // Only a box that becomes checked clears the others. Setting another box's
                        // IsChecked to false raises this handler again with Value false, which
                        // stops here instead of starting another sweep.
                        if (!e.Value)
                            break;
                        foreach (var ctrl in CheckBoxes)
                        {
                            // Compared by reference, so the box that raised the event keeps its
                            // checked state.
                            if (ctrl != control)
                                ctrl.IsChecked = false;
                        }
                        break;

                    default:
                        break;
                }
            }
            catch (System.Exception ex)
            {
            }
        }

        private void CheckBoxLabel_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                // The tapped label's gesture is expected to pass its CheckBox as the command
                // parameter; any other parameter gives null, which falls through to the default
                // branch.
                var control = (e as TappedEventArgs)?.Parameter as CheckBox;

                switch (control?.StyleId)
                {
                    case "Languagespoliteness_CheckBox":
                    case "Lackseriousness_CheckBox":
                    case "Abusivecontent_CheckBox":
                    case "Nuditysexuallycontent_CheckBox":
                    case "Incidentslitigation_CheckBox":
                    case "Pretendsomeoneelse_CheckBox":
                    case "Hatespeech_CheckBox":
                    case "Fakecontent_CheckBox":
                    case "Fakeaccount_CheckBox":
                    case "Spam_CheckBox":
                    case "Other_CheckBox":
                        // Other boxes are cleared before the toggle, so at most one box stays
                        // checked whether the reason was picked by label or by box.
                        foreach (var ctrl in CheckBoxes)
                        {
                            if (ctrl != control)
                                ctrl.IsChecked = false;
                        }
                        control.IsChecked = !control.IsChecked;
                        // With an empty editor, tapping Spam_CheckBox's label gives
                        // "Spam_CheckBox\n\n"; tapping it again removes every occurrence of that
                        // exact text.
                        if (control.IsChecked)
                            descrptionEditor.Text += control.StyleId + "\n\n";
                        else
                            descrptionEditor.Text = descrptionEditor.Text.Replace(control.StyleId + "\n\n", "");
                        break;

                    default:
                        break;
                }
            }
            catch (System.Exception ex)
            {
            }
        }

        private void SendButton_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                if (CheckMessagePermission("report_URL"))
                {
                    // The press animation is chosen by the sender's type, so either button kind
                    // can be bound to this handler; other senders skip the animation and still
                    // send.
                    switch (sender)
                    {
                        case ImageButton image:
                            Utils.Animation.TransitionEffect.PressingEffect(image);
                            break;

                        case FormButton button:
                            Utils.Animation.TransitionEffect.PressingEffect(button);
                            break;

                        default:
                            break;
                    }

                    // Only a null or empty editor is refused here, so text made of whitespace is
                    // still sent.
                    if (!string.IsNullOrEmpty(descrptionEditor.Text))
                        CreateReportAbuseService();
                    else
                        DependencyService.Get<Utils.IMessage>().ShortAlert((string)App.Current.Resources["Empty_field"]);
                }
                else
                    DependencyService.Get<Utils.IMessage>().ShortAlert((string)App.Current.Resources["Blocked_for_sending"] + "\n" + (string)App.Current.Resources["Please_try_again"]);
            }
            catch (System.Exception ex)
            {
            }
        }

        #endregion VIEW DELEGATE
    }
}

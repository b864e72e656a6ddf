using bridario_clientapp.ClientApp.Reusables.Tools;
using Bridario.MobileApp.Client.AppToolKit.Controls.Editors;
using Bridario.MobileApp.Client.AppToolKit.Extensions;
using Bridario.MobileApp.Client.AppToolKit.Services;
using Bridario.MobileApp.Client.ClientApp.ViewModels;
using Bridario.MobileApp.Client.ClientApp.Views;
using Bridario.MobileApp.Client.Core.Network.HTTP.Exceptions;
using Bridario.MobileApp.Client.Core.Network.SignalR_Hubs.ChatHub;
using Bridario.MobileApp.Client.Core.StringResources;
using Bridario.MobileApp.Client.Core.Tools.Animations;
using Bridario.MobileApp.Client.Core.Tools.HelperMethods;
using Bridario.MobileApp.Client.Core.Tools.Serializations;
using Bridario.MobileApp.Client.Core.Tools.SystemHelpers.ApplicationSettings;
using Bridario.MobileApp.Client.Core.Tools.SystemHelpers.BaseSingleton;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportAbuseView : ContentView
    {
        public ReportAbuseView()
        {
            InitializeComponent();
        }

        #region Custom Logic

        /// <summary>
        /// This method is not to be confused with onBindingContext override method 
        /// when the we override of the xaml binded object and we set the id of the abused member
        /// the abused window view
        /// </summary>
        KeyValuePair<string, string> AbusedMemberProperties;
        public void OnApply()
        {
            // Any other binding context is ignored and leaves the earlier member properties as
            // they were.
            if (this.BindingContext is KeyValuePair<string, string> properties) AbusedMemberProperties = properties;
            // Registers the editor for validation notices each time this runs, so repeated calls
            // may add it more than once.
            Validations.NotifyNonValidContents.Add(descrptionEditor);
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }

        #endregion


        #region Cancellations Process 

        /// <summary>
        /// Called when user cancels his report upon various reasoans
        /// </summary>
        /// <param name="Notify"></param>
        public async void OnUserChoosesToCancelReport(string Notify)
        {
            // Waits one second, then does the popup and state work on the main thread, since
            // PopAsync and the notification touch the UI.
            await Task.Delay(1000);
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // An empty or unset notice falls back to the default cancel message.
                if (!Notify.IsStringAssigned()) Notify = HintMessages.InitialCancelNotice;
                // Clears the shared category and add-on text so the next report starts empty.
                Constants.ChosenCategory = null;
                Constants.AddOnText = null;


                PopupNavigation.Instance.PopAsync();
                AppShell.Current.ShowFastNotification(Notify);
            });
        }

        // reset the components if the user cancels the action 
        public async void OnUserChoosesToRemainOnPage()
        {
            // Short pause before the form is cleared.
            await Task.Delay(300);

            // remove all errors in the boxes
            Validations.RemoveErrors(descrptionEditor);

            // rest the descriptions entered by the user
            descrptionEditor.Text = null;

            //rest the checkbox
            foreach (var control in new[] { Languagespoliteness_CheckBox, Lackseriousness_CheckBox, Abusivecontent_CheckBox, Nuditysexuallycontent_CheckBox, Incidentslitigation_CheckBox, Pretendsomeoneelse_CheckBox, Hatespeech_CheckBox, Fakecontent_CheckBox, Fakeaccount_CheckBox, Spam_CheckBox, Other_CheckBox })
            {
                // Null boxes are skipped; each unchecked one raises its handler again.
                if (control != null && control.IsChecked)
                {
                    control.IsChecked = false;
                }
            }
        }

        #endregion


        #region Checkoxes OnCheckChanged handler method

        /// <summary>
        /// this one field define which checkbox is supposed 
        /// by the user when sending a report 
        /// </summary>
        void OnChacked(object sender, CheckedChangedEventArgs e)
        {
            // get the sender control 
            var _Sender = sender as CheckBox;

            // A check sets the chosen category; unchecking clears it when it names this box.
            if (e.Value) Constants.ChosenCategory = _Sender.StyleId;
            else if (Constants.ChosenCategory == _Sender.StyleId) Constants.ChosenCategory = null;
            // The colour follows the checked state of this box.
            _Sender.Color = e.Value ? Color.WhiteSmoke : Color.Black;
        }
        // for spam
        void OnSpamChacked(object sender, CheckedChangedEventArgs e)
        {
            OnChacked(sender, e);
            // Reads IsChecked after the shared handler has run, so the spam hint only changes once
            // the category is stored.
            if ((sender as CheckBox).IsChecked)
            {
                // remove previously set values if any
                // since the user has now chosen another option that requires a special input
                descrptionEditor.Text = null;
                // Clears the add-on text with the editor so earlier input does not carry over into
                // the spam report.
                Constants.AddOnText = null;

                // set the placeholder for this entry
                descrptionEditor.PlaceholderText = HintMessages.SPAMPlaceholderText;
            }
            else
            {
                // reset to the original text 
                descrptionEditor.PlaceholderText = HintMessages.DEFAULTPlaceholderText;
            }

        }
        #endregion
    }
}

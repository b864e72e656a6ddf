/*
 * A content view that collects abuse-report reasons from check boxes and a free-text description,
 * then hands them to a callback supplied by the caller. Each check box change is mapped to a
 * ProblemType through the part of its StyleId before the first underscore, and that type is added
 * to or removed from a shared list. Tapping a label flips the check box passed as the gesture
 * parameter, which raises the same change event. The send handler checks the list and the
 * description, shows a localized warning toast if a check fails, and otherwise invokes the
 * callback with a PostReportRequest. Each handler passes its exceptions to the tracking service
 * instead of rethrowing them.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls.Editors;
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider;
using Bridario.MobileApp.Client.Infrastructure.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportAbuseView : ContentView
    {

        /// <summary>
        /// Set by the constructor; the view only invokes it and does nothing further after a send.
        /// </summary>
        Action<PostReportRequest> SaveAction { get; set; }
        LocalizedResources LangResources { get; set; }

        /// <summary>
        /// Holds at most one item per ProblemType because of the guard in UpdateProblems. The same
        /// list instance goes into the request, so later check box changes also alter what the
        /// callback received.
        /// </summary>
        List<ReportProblemTypeItem> ProblemTypes { get; set; } = new List<ReportProblemTypeItem>();
        public ReportAbuseView(Action<PostReportRequest> saveAction
            )
        {
            InitializeComponent();
            var model = new ReportAbuseViewModel();
            // Kept so the send handler can look up toast texts by key.
            LangResources = model.Resources;
            BindingContext = model;
            SaveAction = saveAction;
        }

        private async void SendButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (ProblemTypes.Count > 0)
                {
                    // A description is required only when Others is the sole selection. For
                    // example, Others plus Spam with an empty editor still passes.
                    if (ProblemTypes.Count == 1 && ProblemTypes.FirstOrDefault().ProblemType == ProblemType.Others)
                    {
                        if (string.IsNullOrWhiteSpace(descrptionEditor.Text))
                        {
                            await AppServices.ToastServices.DisplayToastAsync(LangResources["choose_others_add_description"], InfoType.Warrning);
                            return;
                        }
                    }

                    // The description may be null or blank here when a reason other than Others is
                    // selected.
                    SaveAction.Invoke(new PostReportRequest()
                    {
                        Description = descrptionEditor.Text,
                        ProblemTypes = ProblemTypes
                    });
                }
                else
                {
                    await AppServices.ToastServices.DisplayToastAsync(LangResources["must_select_atleast_motives"], InfoType.Warrning);
                }

            }
            catch (Exception ex)
            {
                AppServices.TrackServices.TrackException(ex, "ReportAbuseView", "SendButton_Clicked");
            }

        }

        private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                var btn = (CheckBox)sender;
                var isChecked = btn.IsChecked;
                // For example, a StyleId of "Spam_1" yields "Spam". A StyleId without an
                // underscore is used whole, and a null StyleId throws, which is then tracked.
                var cbType = btn.StyleId.Split('_')[0];

                UpdateProblems(isChecked, GetCheckBoxByString(cbType));
            }
            catch (Exception ex)
            {
                AppServices.TrackServices.TrackException(ex, "ReportAbuseView", "CheckBox_CheckedChanged");
            }
        }
        private void CheckBoxLabel_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The gesture parameter must be the CheckBox itself. Setting IsChecked raises
                // CheckedChanged, so the list is updated there and not here.
                var cb = (CheckBox)((TappedEventArgs)e).Parameter;
                cb.IsChecked = !cb.IsChecked;
            }
            catch (Exception ex)
            {
                AppServices.TrackServices.TrackException(ex, "ReportAbuseView", "CheckBoxLabel_Tapped");
            }
        }

        private void UpdateProblems(bool isChecked, ProblemType type)
        {
            try
            {
                // These checks prevent duplicates and make a repeated event for the same state do
                // nothing.
                if (isChecked && !ProblemTypes.Any(t => t.ProblemType == type))
                {
                    ProblemTypes.Add(new ReportProblemTypeItem() { ProblemType = type });
                }
                else if (!isChecked && ProblemTypes.Any(t => t.ProblemType == type))
                {
                    // Removes the single matching item; the guard when adding allows no more than
                    // one.
                    ProblemTypes.Remove(ProblemTypes.FirstOrDefault(t => t.ProblemType == type));
                }
            }
            catch (Exception ex)
            {
                AppServices.TrackServices.TrackException(ex, "ReportAbuseView", "UpdateProblems");
            }
        }

        /// <summary>
        /// Keys must match the StyleId prefixes exactly, including case. "Abusivecontent" maps to
        /// ViolenceContent. Any unknown prefix returns None, which UpdateProblems then adds like
        /// any other type.
        /// </summary>
        private ProblemType GetCheckBoxByString(string str)
        {
            switch (str)
            {
                case "Languagespoliteness":
                    return ProblemType.Languages_politeness;
                case "Lackseriousness":
                    return ProblemType.Lack_seriousness;
                case "Abusivecontent":
                    return ProblemType.ViolenceContent;
                case "Nuditysexuallycontent":
                    return ProblemType.NudityOrsexuallyContent;
                case "Incidentslitigation":
                    return ProblemType.Incidents_litigation;
                case "Pretendsomeoneelse":
                    return ProblemType.Pretend_someone_else;
                case "Hatespeech":
                    return ProblemType.HateSpeech;
                case "Fakecontent":
                    return ProblemType.FakeContent;
                case "Fakeaccount":
                    return ProblemType.FakeAccount;
                case "Spam":
                    return ProblemType.Spam;
                case "Other":
                    return ProblemType.Others;
                default: return ProblemType.None;
            }
        }
    }
}

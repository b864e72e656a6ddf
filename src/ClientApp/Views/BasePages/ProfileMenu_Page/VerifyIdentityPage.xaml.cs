/*
 * Runs a three-step identity verification page (intro, main, confirm) as animated transitions
 * between views that already exist on the page. The constructor records each step's neighbouring
 * views, then builds static commands that read and update CurrentIndex to slide forward or back. A
 * swipe handler reuses the backward command. A separate command pops the page, guarded by IsBusy
 * against repeated taps.
 */
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Extensions;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Models;
using Bridario.MobileApp.Client.ClientApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.VerifyIdenityViews;
using AppServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerifyIdentityPage : ContentPage
    {
        /// <summary>
        /// Static, so each new page instance replaces these commands and they then act on the most
        /// recently constructed page.
        /// </summary>
        public static Command GoToNextStep_Command { get; set; }

        public static Command GoToPreviousStep_Command { get; set; }
        public static Command PopPage_Command { get; set; }

        IEnumerable<SwipeViewItem> StepupInfoSteps { get; set; }
        /// <summary>
        /// Starts at 0, the intro step, and always matches the Index of one entry in
        /// StepupInfoSteps after a completed move.
        /// </summary>
        int CurrentIndex { get; set; }
        public static StackLayout ContainerRef { get; set; }


        public VerifyIdentityPage()
        {
            InitializeComponent();

            // The nulls mark the ends: step 0 has nothing before it and step 2 nothing after it.
            this.StepupInfoSteps = new List<SwipeViewItem>
            {
                new SwipeViewItem(0, null, introView, mainView),
                new SwipeViewItem(1,introView, mainView, confirmView),
                new SwipeViewItem(2, mainView, confirmView, null)
            };

            GoToNextStep_Command = new Command(async () =>
            {
                try
                {
                    var currentStepup = this.StepupInfoSteps.FirstOrDefault(s => s.Index.Equals(this.CurrentIndex));
                    // At step 2 there is no next view, so the command does nothing there.
                    if (currentStepup.NextView != null)
                    {
                        await currentStepup.CurrentView.GoToTheNextView_RightToTheLeft(currentStepup.NextView);
                        // Incremented only after the animation completes, so going next from step
                        // 1 ends at index 2 with confirmView showing.
                        this.CurrentIndex++;
                    }
                } catch (Exception ex)
                {
                    // Failures are logged rather than rethrown, so CurrentIndex stays unchanged.
                    AppServices.TrackServices.TrackException(ex, nameof(VerifyIdentityPage), nameof(GoToNextStep_Command));
                }
            });

            GoToPreviousStep_Command = new Command(async () =>
            {
                try
                {
                    var currentStepup = this.StepupInfoSteps.FirstOrDefault(s => s.Index.Equals(this.CurrentIndex));
                    // At step 0 there is no earlier view, so swiping back on the intro does
                    // nothing.
                    if (currentStepup.PreviousView != null)
                    {
                        await currentStepup.CurrentView.GoToTheNextView_LeftToTheRight(currentStepup.PreviousView);
                        this.CurrentIndex--;
                    }
                }  
                catch (Exception ex)
                {
                    AppServices.TrackServices.TrackException(ex, nameof(VerifyIdentityPage), nameof(GoToPreviousStep_Command));
                }
            });

            PopPage_Command = new Command(async () =>
            {
                try
                {
                    // Ignores taps that arrive while a pop is already running.
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        await Application.Current.MainPage.Navigation.PopAsync(true);
                        // Short pause before clearing IsBusy so a quick second tap is still
                        // ignored.
                        await Task.Delay(100);
                        IsBusy = false;
                    }
                }
                catch (Exception Ex)
                {
                    await AppServices.ToastServices.DisplayToastAsync(AppServices.LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                    AppServices.TrackServices.TrackException(Ex, nameof(VerifyIdentityPage), nameof(PopPage_Command));
                }
            });
        }

        /// <summary>
        /// A swipe goes back one step through the same path as the command.
        /// </summary>
        private void GoToPreviousStep_Swiped(object sender, SwipedEventArgs e)
        {
            GoToPreviousStep_Command.Execute(null);
        }
    }
}

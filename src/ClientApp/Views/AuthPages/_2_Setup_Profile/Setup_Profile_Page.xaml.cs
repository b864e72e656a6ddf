/*
 * Runs a multi-step profile setup wizard. The constructor picks a three-step or four-step sequence
 * of views based on AppConfigAuth.IsThirdPartySignUp, and two static commands move through it by
 * animating between the current view and its neighbour. CurrentIndex holds the active step and is
 * the key both commands use to find the matching SwipeViewItem. After each move,
 * ChangeVisualStates updates a stepper of three markers and two connecting lines.
 */
using Bridario.MobileApp.Client.AppToolKit.Extensions;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.AuthPages._2_Setup_Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Setup_Profile_Page : ContentPage
    {
        /// <summary>
        /// Static, so other views can trigger navigation without a page reference; each new page
        /// replaces both commands, so they act on the most recently constructed page.
        /// </summary>
        public static Command GoToNextStep_Command { get; set; }
        public static Command GoToPreviousStep_Command { get; set; }
        /// <summary>
        /// Each item holds its index and its previous, current and next views; a null previous or
        /// next view marks where movement in that direction stops.
        /// </summary>
        private IEnumerable<SwipeViewItem> StepupInfoSteps { get; set; }
        private int CurrentIndex { get; set; }
        private List<AppToolKit.Controls.Views.AuthStepperView> pancakeViews = new List<AppToolKit.Controls.Views.AuthStepperView>();
        private List<AppToolKit.Controls.Views.AuthStepAnimationLineView> lines = new List<AppToolKit.Controls.Views.AuthStepAnimationLineView>();
        public Setup_Profile_Page()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it uses the stepper markers and lines named
            // in XAML, and it leaves marker 0 Selected.
            InitViews();
            // Third-party sign-ups skip setup_User_Info, so they get three steps instead of four.
            if (AppConfigAuth.IsThirdPartySignUp)
            {
                StepupInfoSteps = new List<SwipeViewItem>()
                {
                    { new SwipeViewItem(0, null, otp_View, setup_User_Localisation) },
                    { new SwipeViewItem(1, otp_View, setup_User_Localisation, setup_User_Type) },
                    { new SwipeViewItem(2, null, setup_User_Type, null) }
                    };
            }
            else
            {
                StepupInfoSteps = new List<SwipeViewItem>()
                {
                    { new SwipeViewItem(0, null, otp_View, setup_User_Info) },
                    { new SwipeViewItem(1, otp_View, setup_User_Info, setup_User_Localisation) },
                    { new SwipeViewItem(2, setup_User_Info, setup_User_Localisation, setup_User_Type) },
                    { new SwipeViewItem(3, null, setup_User_Type, null) }
                    };
            }
            #region Command
            GoToNextStep_Command = new Command(async () =>
            {
                try
                {
                    var NextStep = StepupInfoSteps.FirstOrDefault(s => s.Index.Equals(CurrentIndex));
                    // On the last step NextView is null, so no animation runs and CurrentIndex
                    // stays the same; only the stepper moves one further to mark the final step.
                    if (NextStep.NextView is not null)
                    {
                        await NextStep.CurrentView.GoToTheNextView_RightToTheLeft(NextStep.NextView);
                        // Incremented only after the animation completes, so the stepper update
                        // matches the view now shown.
                        CurrentIndex++;
                        await ChangeVisualStates(CurrentIndex);
                    }
                    else
                        await ChangeVisualStates(CurrentIndex+1);
                }
                catch (Exception ex)
                {
                    TrackServices.TrackException(ex, nameof(Setup_Profile_Page), nameof(GoToNextStep_Command));
                }
            });
            GoToPreviousStep_Command = new Command(async () =>
            {
                try
                {
                    var NextStep = StepupInfoSteps.FirstOrDefault(s => s.Index.Equals(CurrentIndex));
                    // A step whose PreviousView is null, such as the first step, ignores a back
                    // request.
                    if (NextStep.PreviousView is not null)
                    {
                        await NextStep.CurrentView.GoToTheNextView_LeftToTheRight(NextStep.PreviousView);
                        CurrentIndex--;
                        await ChangeVisualStates(CurrentIndex, true);
                    }
                }
                catch (Exception ex)
                {
                    TrackServices.TrackException(ex, nameof(Setup_Profile_Page), nameof(GoToPreviousStep_Command));
                }
            });
            #endregion
        }

        /// <summary>
        /// Swiping back reuses the command, so gesture and button navigation keep CurrentIndex in
        /// step the same way.
        /// </summary>
        void GoToPreviousStep_Swiped(System.Object sender, Xamarin.Forms.SwipedEventArgs e)
        {
            GoToPreviousStep_Command.Execute(null);
        }

        private async void InitViews()
        {
            pancakeViews.Add(first_step);
            pancakeViews.Add(second_step);
            pancakeViews.Add(third_step);

            lines.Add(first_line);
            lines.Add(second_line);

            foreach (var item in pancakeViews)
            {
                VisualStateManager.GoToState(item, "Unselected");
            }
            foreach (var item in lines)
            {
                VisualStateManager.GoToState(item, "Unselected");
            }
            ChangeVisualStates();
        }
        private async Task ChangeVisualStates(int index = 0, bool isStepBack = false)
        {
            if (index < 3)
            {
                pancakeViews[index].IsChecked = false;
                VisualStateManager.GoToState(pancakeViews[index], "Selected");
            }
            if (index > 0)
                pancakeViews[index - 1].IsChecked = true;
            if (isStepBack)
            {
                if (index < 2)
                {
                    VisualStateManager.GoToState(lines[index], "Unselected");
                    VisualStateManager.GoToState(pancakeViews[index+1], "Unselected");
                    lines[index].ProgressToStart();
                }                
            }
            else if (index > 0)
                lines[index-1].ProgressToEnd();
            // The pause lets the line animation play before the line is marked Selected.
            await Task.Delay(1000);
            if (index > 0 && index < 3)
                VisualStateManager.GoToState(lines[index - 1], "Selected");
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            Application.Current.Resources.TryGetValue("BackgroundColor", out var statusBarColorObject);
            // The cast assumes the BackgroundColor resource exists and holds a Color.
            GlobalServices.SetStatusBarColor(((Xamarin.Forms.Color)statusBarColorObject).ToHex(), true);
            NavigationServices.SetNavigationBarColor((Xamarin.Forms.Color)statusBarColorObject);
        }
        protected override void OnDisappearing()
        {
            // Sets the navigation bar back to ThemeColor when the page leaves, replacing the
            // BackgroundColor set in OnAppearing.
            Application.Current.Resources.TryGetValue("ThemeColor", out var statusBarColorObject);
            NavigationServices.SetNavigationBarColor((Xamarin.Forms.Color)statusBarColorObject);
            base.OnDisappearing();
        }
    }
}

/*
 * Code-behind for a profile tab view that exposes its header, bottom sheet and stack through
 * static properties and a static command, so other code can reach them after construction. The
 * constructor binds the named elements and starts an unawaited user lookup. That lookup reveals
 * logout and account-deletion controls for two fixed phone numbers. The constructor then creates
 * the command, and a pan handler moves a flex layout opposite to a switch drag.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Bridario.MobileApp.Client.AppToolKit.Controls.Popups;
using Bridario.MobileApp.Client.AppToolKit.Controls;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Xamarin.Essentials;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail.TabbedPages;
using Lottie.Forms;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail.TabbedPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : ContentView
    {
        #region Properties
        /// <summary>
        /// Static, so each new ProfilePage overwrites these and they refer to the most recently
        /// constructed instance's elements.
        /// </summary>
        public static ProfileHeaderView ProfileHeader { get; set; }
        public static BottomSheet BottomSheetRef { get; set; }
        public static StackLayout StackRef { get; set; }
        public static Command ForceUserTypeChangingVisibilityCommand { get; set; }
        #endregion

        #region Constructor 
        public ProfilePage()
        {
            InitializeComponent();
            StackRef = stack;
            ProfileHeader = profileHeader;
            BottomSheetRef = bottomSheet;
            // Not awaited: the constructor continues once the user lookup reaches its first
            // incomplete await.
            InitVeiw();
            // Executed with a bool, it shows or hides the subscription state and both button
            // stacks together.
            ForceUserTypeChangingVisibilityCommand = new Command<bool>((v) => 
            {
                subscriptionState.IsVisible = v;
                firstButtonsStack.IsVisible = v;
                secondButtonsStack.IsVisible = v;
            });
        }
        #endregion


        #region Personal Methods

        private async void InitVeiw()
        {
            try
            {
                User User = await UserServices.GetUserAsync(false);
                if (User != null)
                {
                    // Nothing changes for other numbers or for a null user.
                    if (User.PhoneNumber == "11111111" || User.PhoneNumber == "00555000")
                    {
                        logOutEndLine.IsVisible = true;
                        deleteAccountStack.IsVisible = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are reported and not rethrown, since an exception leaving an async void
                // method would escape to the synchronization context.
                TrackServices.TrackException(ex, "ProfilePage", "InitVeiw");
            }
        }

        private void CustomSwitch_SwitchPanUpdate(object sender, Switch.Events.SwitchPanUpdatedEventArgs e)
        {
            //Update Flex to keep track of Switch
            Flex.TranslationX = -(e.TranslateX + e.XRef);
        }
        #endregion
    }
}

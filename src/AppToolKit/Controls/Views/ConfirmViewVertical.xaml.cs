/*
 * A vertical confirmation view with two buttons. The constructor fills the title, the description
 * and both button captions from its arguments, and stores one callback per button. Each click
 * handler runs its button's callback and reports any exception to TrackServices instead of letting
 * it escape.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmViewVertical : ContentView
    {
        /// <summary>
        /// The setters are public, so a callback can be replaced after construction. A null
        /// callback makes its button do nothing.
        /// </summary>
        public Action TopActionButton { get; set; }
        public Action DownActionButton { get; set; }
        public ConfirmViewVertical(string title, string description, string topTextButton, string downTextButton, Action topActionButton, Action downActionButton)
        {
            // Must run first, because it creates the named controls that the following lines write
            // to.
            InitializeComponent();

            titleLable.Text = title;
            descriptionLabel.Text = description;
            confirmBtn.Text = topTextButton;
            cancelBtn.Text = downTextButton;
            TopActionButton = topActionButton;
            DownActionButton = downActionButton;
        }

        private void CancelBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                DownActionButton?.Invoke();
            }
            catch (Exception ex)
            {
                // The exception is logged under the view and handler names and then swallowed, so
                // the click ends normally.
                TrackServices.TrackException(ex, "ConfirmViewVertical", "CancelBtn_Clicked");
            }
        }

        private void ConfirmBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                TopActionButton?.Invoke();
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, "ConfirmViewVertical", "ConfirmBtn_Clicked");
            }
        }
    }
}

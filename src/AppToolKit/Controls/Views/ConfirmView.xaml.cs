/*
 * Shows a confirmation panel with a title, a description and a confirm and a cancel button, filled
 * in by whichever constructor is used. The constructors differ in which button labels they set,
 * whether a bottom sheet is attached, and whether cancel is locked. Tapping cancel closes the
 * attached sheet if there is one, and otherwise runs the stored cancel callback. Tapping confirm
 * runs the confirm callback. Each constructor sets a fresh, empty view model as the binding
 * context.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.ClientApp.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmView : ContentView
    {
        /// <summary>
        /// When set, cancel closes this sheet instead of running CancelMethod; only the two
        /// constructors that take a sheet assign it.
        /// </summary>
        public BottomSheet Sheet { get; set; }
        public Action ConfirmMethod { get; set; }
        public Action CancelMethod { get; set; }

        public ConfirmView(BottomSheet sheet, string title, string description, Action confirmMethod)
        {
            InitializeComponent();

            titleLable.Text = title;
            descriptionLabel.Text = description;
            Sheet = sheet;
            ConfirmMethod = confirmMethod;
            BindingContext = new ConfirmViewModel();
        }

        public ConfirmView(BottomSheet sheet, string title, string description, string confirmTextButton, Action confirmMethod)
        {
            InitializeComponent();

            titleLable.Text = title;
            descriptionLabel.Text = description;
            Sheet = sheet;
            confirmBtn.Text = confirmTextButton;
            ConfirmMethod = confirmMethod;
            BindingContext = new ConfirmViewModel();
        }

        public ConfirmView(string title, string description, string confirmTextButton, Action cancelAction, Action confirmMethod)
        {
            InitializeComponent();

            titleLable.Text = title;
            descriptionLabel.Text = description;
            confirmBtn.Text = confirmTextButton;
            ConfirmMethod = confirmMethod;
            CancelMethod = cancelAction;
            BindingContext = new ConfirmViewModel();

        }

        /// <summary>
        /// With isForced true, cancel is dimmed to 0.6 opacity and disabled, so only confirm can be
        /// tapped; the cancel callback is still stored.
        /// </summary>
        public ConfirmView(string title, string description, string confirmTextButton, bool isForced, Action cancelAction, Action confirmMethod)
        {
            InitializeComponent();

            titleLable.Text = title;
            descriptionLabel.Text = description;
            confirmBtn.Text = confirmTextButton;
            ConfirmMethod = confirmMethod;
            CancelMethod = cancelAction;
            BindingContext = new ConfirmViewModel();

            if (isForced)
            {
                cancelBtn.Opacity = 0.6;
                cancelBtn.IsEnabled = false;
            }
        }

        /// <summary>
        /// The right label goes on the confirm button and the left label on the cancel button.
        /// </summary>
        public ConfirmView(string title, string description, string rightTextButton,string leftTextButton, bool isForced, Action cancelAction, Action confirmMethod)
        {
            InitializeComponent();

            titleLable.Text = title;
            descriptionLabel.Text = description;
            confirmBtn.Text = rightTextButton;
            cancelBtn.Text = leftTextButton;
            ConfirmMethod = confirmMethod;
            CancelMethod = cancelAction;
            BindingContext = new ConfirmViewModel();

            if (isForced)
            {
                cancelBtn.Opacity = 0.6;
                cancelBtn.IsEnabled = false;
            }
        }

        private async void CancelBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The sheet takes priority: after closing it the handler returns, so CancelMethod
                // is not run even if both are set.
                if (Sheet != null)
                {
                    await Sheet.CloseSheetAsync(true);
                    return;
                }
                // Checked for null because the sheet-based constructors never assign a cancel
                // callback.
                if (CancelMethod != null)
                    CancelMethod();
            }
            catch (Exception ex)
            {
                // Errors are recorded with the class and handler names here rather than leaving
                // this async void handler.
                TrackServices.TrackException(ex, nameof(ConfirmView), nameof(CancelBtn_Clicked));
            }
        }

        /// <summary>
        /// The callback runs directly, without the sheet handling or try/catch used by cancel.
        /// </summary>
        private void ConfirmBtn_Clicked(object sender, EventArgs e)
        {
            ConfirmMethod();
        }
    }

    /// <summary>
    /// Declares no members of its own; it only provides a binding context for the view.
    /// </summary>
    public class ConfirmViewModel : BaseViewModel
    {
        public ConfirmViewModel()
        {
        }
    }
}

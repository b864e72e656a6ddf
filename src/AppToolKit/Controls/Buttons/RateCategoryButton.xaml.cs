/*
 * Shows one service category as a chip on the rating sheet and reports taps to a bound command.
 * Setting Category fills the icon and picks a name by the current language. A tap first switches
 * the chip to its checked look and only then hands the chip to Command. The checked state lives
 * only in a plain field, not a bindable property, so no binding is told when it changes.
 */
using System;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Buttons
{
    /// <summary>
    /// Category chip of the rating sheet: a tap checks it (IsEnable) and runs Command with the
    /// button itself; the command unchecks the previously checked one.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RateCategoryButton : ContentView
    {
        /// <summary>
        /// Each new value reruns InitCategory. Setting it to null leaves the last icon and name in
        /// place, because InitCategory returns early on null.
        /// </summary>
        public static readonly BindableProperty CategoryProperty =
            BindableProperty.Create(nameof(Category), typeof(ServiceCategory), typeof(RateCategoryButton), null,
                propertyChanged: (b, o, n) => ((RateCategoryButton)b).InitCategory());

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(Command), typeof(RateCategoryButton), null);

        private bool isEnable;

        public RateCategoryButton()
        {
            InitializeComponent();
        }

        public ServiceCategory Category
        {
            get => (ServiceCategory)GetValue(CategoryProperty);
            set => SetValue(CategoryProperty, value);
        }

        public Command Command
        {
            get => (Command)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>
        /// Not bindable and raises no change notice; it only restyles buttonFrame. The checked look
        /// uses dynamic resources so theme changes follow it, while the unchecked background is
        /// fixed to transparent.
        /// </summary>
        public bool IsEnable
        {
            get => isEnable;
            set
            {
                isEnable = value;

                if (isEnable)
                {
                    buttonFrame.SetDynamicResource(Frame.BorderColorProperty, "PrimaryColor");
                    buttonFrame.SetDynamicResource(BackgroundColorProperty, "BackgroundPrimaryColor");
                }
                else
                {
                    buttonFrame.SetDynamicResource(Frame.BorderColorProperty, "PlaceholderTextColor");
                    buttonFrame.BackgroundColor = Color.Transparent;
                }
            }
        }

        private void InitCategory()
        {
            try
            {
                if (Category == null)
                    return;

                catImage.Source = Category.IconURI;

                // The language name is matched by substring. A name containing "tn" picks the
                // Arabic name before "fr" is tried, and a missing current language becomes an
                // empty string that falls through to Name.
                var lang = LanguageServices.Instance.CurrentThreadLangage?.Name ?? string.Empty;
                if (lang.Contains("tn"))
                    catNameLabel.Text = Category.Name_AR;
                else if (lang.Contains("fr"))
                    catNameLabel.Text = Category.Name_FR;
                else
                    catNameLabel.Text = Category.Name;
            }
            catch (Exception ex)
            {
                // Errors are logged rather than thrown, since this runs inside a property-changed
                // callback.
                TrackServices.TrackException(ex, nameof(RateCategoryButton), nameof(InitCategory));
            }
        }

        private void Button_Tapped(object sender, EventArgs e)
        {
            // Checked before Execute, so the command receiving this chip sees it already checked.
            // A tap never unchecks it here, even when the command is missing or refuses to run.
            IsEnable = true;

            if (Command != null && Command.CanExecute(this))
                Command.Execute(this);
        }
    }
}

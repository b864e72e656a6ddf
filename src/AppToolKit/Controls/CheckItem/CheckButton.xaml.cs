/*
 * Draws one option of a single-choice row and keeps that choice among its siblings. Selection is a
 * private flag, and UpdateColors maps it to the Active or Disabled colour pair. Each colour
 * property change reruns UpdateColors, so the look follows both the flag and new colours. A tap
 * goes through InitButtonTapped, which clears the flag on the other CheckButtons of the same
 * parent layout and sets it here, then runs Command. Selection is never written back to a bindable
 * property, so a view model learns of it only through the command.
 */
using System;
using System.Linq;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.CheckItem
{
    /// <summary>
    /// Tab-like button of a row of CheckButtons: the selected one takes the Active colours, its
    /// siblings in the same layout the Disabled ones. A tap selects it and runs Command with
    /// CommandParamater; InitButtonTapped only selects it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckButton : ContentView
    {
        #region Properties

        /// <summary>
        /// Text is copied straight to the label on change; the getter reads the bindable value, not
        /// the label.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(CheckButton), null,
                propertyChanged: (b, o, n) => ((CheckButton)b).buttonLabel.Text = (string)n);

        public static readonly BindableProperty CommandParamaterProperty =
            BindableProperty.Create(nameof(CommandParamater), typeof(object), typeof(CheckButton), null);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(Command), typeof(CheckButton), null);

        /// <summary>
        /// All four colours default to Color.Default, so until they are set the frame and label
        /// show platform defaults in both states.
        /// </summary>
        public static readonly BindableProperty ActiveBackgroundColorProperty =
            BindableProperty.Create(nameof(ActiveBackgroundColor), typeof(Color), typeof(CheckButton), Color.Default,
                propertyChanged: (b, o, n) => ((CheckButton)b).UpdateColors());

        public static readonly BindableProperty ActiveTextColorProperty =
            BindableProperty.Create(nameof(ActiveTextColor), typeof(Color), typeof(CheckButton), Color.Default,
                propertyChanged: (b, o, n) => ((CheckButton)b).UpdateColors());

        public static readonly BindableProperty DisabledBackgroundColorProperty =
            BindableProperty.Create(nameof(DisabledBackgroundColor), typeof(Color), typeof(CheckButton), Color.Default,
                propertyChanged: (b, o, n) => ((CheckButton)b).UpdateColors());

        public static readonly BindableProperty DisabledTextColorProperty =
            BindableProperty.Create(nameof(DisabledTextColor), typeof(Color), typeof(CheckButton), Color.Default,
                propertyChanged: (b, o, n) => ((CheckButton)b).UpdateColors());

        private bool isSelected;

        #endregion

        #region Constructor

        public CheckButton()
        {
            InitializeComponent();
            // Applies the Disabled pair at start, since isSelected starts false and no colour
            // callback may have run yet.
            UpdateColors();
        }

        #endregion

        #region Public

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public object CommandParamater
        {
            get => GetValue(CommandParamaterProperty);
            set => SetValue(CommandParamaterProperty, value);
        }

        public Command Command
        {
            get => (Command)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public Color ActiveBackgroundColor
        {
            get => (Color)GetValue(ActiveBackgroundColorProperty);
            set => SetValue(ActiveBackgroundColorProperty, value);
        }

        public Color ActiveTextColor
        {
            get => (Color)GetValue(ActiveTextColorProperty);
            set => SetValue(ActiveTextColorProperty, value);
        }

        public Color DisabledBackgroundColor
        {
            get => (Color)GetValue(DisabledBackgroundColorProperty);
            set => SetValue(DisabledBackgroundColorProperty, value);
        }

        public Color DisabledTextColor
        {
            get => (Color)GetValue(DisabledTextColorProperty);
            set => SetValue(DisabledTextColorProperty, value);
        }

        /// <summary>
        /// Marks this button as the selected one of its row, without running Command.
        /// </summary>
        public void InitButtonTapped()
        {
            try
            {
                // Only siblings in the same Layout<View> parent are cleared. A button inside
                // another kind of container clears none and just selects itself, and other view
                // types in the layout are skipped by OfType.
                if (Parent is Layout<View> layout)
                {
                    foreach (var sibling in layout.Children.OfType<CheckButton>().Where(c => c != this))
                        sibling.SetSelected(false);
                }

                SetSelected(true);
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(CheckButton), nameof(InitButtonTapped));
            }
        }

        #endregion

        #region Private Function

        /// <summary>
        /// This is the only writer of isSelected, and it always restyles, so the flag and the
        /// colours stay in step.
        /// </summary>
        private void SetSelected(bool value)
        {
            isSelected = value;
            UpdateColors();
        }

        private void UpdateColors()
        {
            buttonFrame.BackgroundColor = isSelected ? ActiveBackgroundColor : DisabledBackgroundColor;
            buttonLabel.TextColor = isSelected ? ActiveTextColor : DisabledTextColor;
        }

        private void Button_Tapped(object sender, EventArgs e)
        {
            // Selection runs before the command, so the button ends up selected even when
            // CanExecute then returns false.
            InitButtonTapped();

            // CanExecute and Execute receive CommandParamater, not the button, unlike the other
            // chips of this toolkit.
            if (Command != null && Command.CanExecute(CommandParamater))
                Command.Execute(CommandParamater);
        }

        #endregion
    }
}

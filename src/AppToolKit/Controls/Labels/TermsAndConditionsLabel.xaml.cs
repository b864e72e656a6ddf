/*
 * A Label whose Text always mirrors the bindable Agree property, copied once at construction and
 * again whenever Agree changes. Terms, Privacy and GoToAppDoc are only stored here as bindable
 * values. Because the control sets its own BindingContext, bindings in its markup resolve against
 * these properties. Exceptions raised while reacting to property changes are sent to TrackServices
 * and swallowed.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Labels
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsAndConditionsLabel : Label
    {
        #region Public

        #region Constructor

        public TermsAndConditionsLabel()
        {
            InitializeComponent();

            // Agree has no default value, so before any assignment this copies the property
            // default (null) into Text.
            Text = Agree;

            // Points the control's own bindings at itself, replacing any inherited context so that
            // markup bindings reach Agree, Terms, Privacy and GoToAppDoc.
            BindingContext = this;
        }

        #endregion

        #region Binding Prperties

        public static readonly BindableProperty AgreeProperty = BindableProperty.Create(propertyName: nameof(Agree), returnType: typeof(string), declaringType: typeof(TermsAndConditionsLabel));

        public string Agree
        {
            set => SetValue(AgreeProperty, value);
            get => (string)GetValue(AgreeProperty);
        }

        public static readonly BindableProperty TermsProperty = BindableProperty.Create(propertyName: nameof(Terms), returnType: typeof(string), declaringType: typeof(TermsAndConditionsLabel));

        public string Terms
        {
            set => SetValue(TermsProperty, value);
            get => (string)GetValue(TermsProperty);
        }

        public static readonly BindableProperty PrivacyProperty = BindableProperty.Create(propertyName: nameof(Privacy), returnType: typeof(string), declaringType: typeof(TermsAndConditionsLabel));

        public string Privacy
        {
            set => SetValue(PrivacyProperty, value);
            get => (string)GetValue(PrivacyProperty);
        }
        /// <summary>
        /// Stored as a Command, so a value of any other ICommand type does not fit this property.
        /// </summary>
        public static readonly BindableProperty GoToAppDocProperty = BindableProperty.Create(propertyName: nameof(GoToAppDoc), returnType: typeof(Command), declaringType: typeof(TermsAndConditionsLabel));

        public Command GoToAppDoc
        {
            set => SetValue(GoToAppDocProperty, value);
            get => (Command)GetValue(GoToAppDocProperty);
        }
        #endregion


        #endregion

        #region Protected

        #region Override

        protected override void OnPropertyChanged(string propertyName = null)
        {
            try
            {
                base.OnPropertyChanged(propertyName);

                if (propertyName == AgreeProperty.PropertyName)
                {
                    Text = Agree;
                }
            }
            catch (System.Exception ex)
            {
                TrackServices.TrackException(ex, "Terms And Conditions Label", nameof(OnPropertyChanged));
            }
        }

        #endregion


        #endregion
    }
}

/*
 * Presents one account type as a selectable card whose checked state comes from a shared two-way
 * value. Each card compares its own UserType with ReturnUserType. When ReturnUserType changes, the
 * callback checks the card whose type matches and unchecks the rest. A tap writes the card's type
 * back, and through the two-way binding it reaches the view model and the other cards.
 * InitUserType recomputes the check as well, so setting ReturnUserType before UserType still ends
 * in the right state.
 */
using System;
using System.Linq;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.CheckItem
{
    /// <summary>
    /// Choice card of one user type (UserType). A tap selects it, unselects the other
    /// CheckUserType cards of the same layout and writes its type to ReturnUserType (two-way), so
    /// cards bound to the same ReturnUserType follow each other.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckUserType : ContentView
    {
        #region Properties

        public static readonly BindableProperty UserTypeProperty =
            BindableProperty.Create(nameof(UserType), typeof(UserType), typeof(CheckUserType), default(UserType),
                propertyChanged: (b, o, n) => ((CheckUserType)b).InitUserType());

        /// <summary>
        /// Two-way by default, so the tap's write reaches the source without extra binding setup.
        /// Unlike InitUserType, this callback does not exclude the default type, so resetting
        /// ReturnUserType to the default checks any card whose UserType is still the default.
        /// </summary>
        public static readonly BindableProperty ReturnUserTypeProperty =
            BindableProperty.Create(nameof(ReturnUserType), typeof(UserType), typeof(CheckUserType), default(UserType), BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((CheckUserType)b).SetEnable((UserType)n == ((CheckUserType)b).UserType));

        public static readonly BindableProperty OrientationProperty =
            BindableProperty.Create(nameof(Orientation), typeof(StackOrientation), typeof(CheckUserType), StackOrientation.Vertical,
                propertyChanged: (b, o, n) => ((CheckUserType)b).typeStack.Orientation = (StackOrientation)n);

        #endregion

        #region Constructor

        public CheckUserType()
        {
            InitializeComponent();
        }

        #endregion

        #region Public

        public UserType UserType
        {
            get => (UserType)GetValue(UserTypeProperty);
            set => SetValue(UserTypeProperty, value);
        }

        public UserType ReturnUserType
        {
            get => (UserType)GetValue(ReturnUserTypeProperty);
            set => SetValue(ReturnUserTypeProperty, value);
        }

        public StackOrientation Orientation
        {
            get => (StackOrientation)GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }

        /// <summary>
        /// Written only through SetEnable.
        /// </summary>
        public bool IsEnable { get; private set; }

        #endregion

        #region Private Function

        private void InitUserType()
        {
            try
            {
                // A type outside the three cases leaves image and label as they were; the check
                // below still runs.
                switch (UserType)
                {
                    case UserType.User:
                        typeImage.Source = Images.User_Type_Indiv;
                        // The label is taken from the localized resources when UserType is set, so
                        // it keeps the language active at that moment.
                        typeLabel.Text = LanguageServices.Instance.Resources["Profile"];
                        break;
                    case UserType.Provider:
                        typeImage.Source = Images.User_Type_Provider;
                        typeLabel.Text = LanguageServices.Instance.Resources["Independent"];
                        break;
                    case UserType.Company:
                        typeImage.Source = Images.User_Type_Entreprise;
                        typeLabel.Text = LanguageServices.Instance.Resources["Pro_account"];
                        break;
                }

                // The default UserType never counts as checked here. A card whose type is unset
                // stays unchecked, even though ReturnUserType also starts at the default.
                SetEnable(ReturnUserType == UserType && UserType != default(UserType));
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(CheckUserType), nameof(InitUserType));
            }
        }

        private void SetEnable(bool value)
        {
            IsEnable = value;

            if (IsEnable)
                typeFrame.SetDynamicResource(Frame.BorderColorProperty, "PrimaryColor");
            else
                typeFrame.BorderColor = Color.Transparent;

            // The tick is hidden by opacity rather than visibility, so it keeps its place in the
            // layout.
            checkImage.Opacity = IsEnable ? 1 : 0;
        }

        private void UserType_Tapped(object sender, EventArgs e)
        {
            // Only CheckUserType siblings in the same Layout<View> parent are unchecked; in
            // another container no sibling is touched.
            if (Parent is Layout<View> layout)
            {
                foreach (var sibling in layout.Children.OfType<CheckUserType>().Where(c => c != this))
                    sibling.SetEnable(false);
            }

            SetEnable(true);
            // SetEnable(true) runs directly first because this write fires no callback when
            // ReturnUserType already equals UserType. When the value does change, the callback
            // repeats SetEnable(true) on this card.
            ReturnUserType = UserType;
        }

        #endregion
    }
}

/*
 * A content page base that keeps an active flag for tab hosts and sets the status bar color from a
 * stored theme key while the page is visible. It can also build a bold, centered title view.
 * OnAppearing applies the key through GlobalServices, and OnDisappearing asks it to restore the
 * previous color, so the two calls are meant to come in pairs.
 */
using Bridario.MobileApp.Client.AppToolKit.Behaviors;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.ClientApp.Behaviors
{
    public class LazyContentPageBehavior : ContentPage, AppToolKit.Behaviors.LazyTabbedPageBehavior.IActiveAware
    {
        private bool _isActive;
        private string _Color;
        /// <summary>
        /// A call with no arguments binds here, not to the overload below with its default, because
        /// C# prefers the candidate that needs no default filled in.
        /// </summary>
        public LazyContentPageBehavior()
        {
            _Color = "ThemeColor";
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this, true);

        }
        public LazyContentPageBehavior(string color = "ThemeColor")
        {
            _Color = color;
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this, true);
        }
        public LazyContentPageBehavior(string title, string color = "ThemeColor")
        {
            _Color = color;
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this, true);

            Title = title;

            // The title is copied into the label once, so later changes to Title do not update
            // this view.
            var titleView = new Grid
            {
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                ColumnDefinitions =
                {
                    new ColumnDefinition{Width = ( Device.Idiom == TargetIdiom.Phone ? 27:30 )},
                    new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(100)}
                },
                Children =
                {
                    { new Label() { Text = Title,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        TextColor = Colors.ActiveColor,FontAttributes = FontAttributes.Bold,
                        FontFamily = "Poppins_Bold",FontSize= Dimensions.FONT_SIZE_LARGE,
                        LineBreakMode=LineBreakMode.TailTruncation}, 1, 0 },
                }
            };
            NavigationPage.SetTitleView(this, titleView);
        }

        public event System.EventHandler IsActiveChanged;

        public bool IsActive
        {
            get
            {
                return _isActive;
            }
            set
            {
                // The event fires only on a real change, so setting the same value twice raises it
                // once.
                if (_isActive != value)
                {
                    _isActive = value;
                    IsActiveChanged?.Invoke(this, System.EventArgs.Empty);
                }
            }
        }
        public string Color
        {
            get
            {
                return _Color;
            }
            set
            {
                _Color = value;
            }
        }
        /// <summary>
        /// _Color is read on each appearance, so a change made through Color takes effect the next
        /// time the page appears.
        /// </summary>
        protected override void OnAppearing()
        {
            GlobalServices.SetStatusBarThemeColor(_Color, true);
            base.OnAppearing();
        }
        protected override void OnDisappearing()
        {
            GlobalServices.ReturnLastStatusBarColor();
            base.OnDisappearing();
        }
    }
}

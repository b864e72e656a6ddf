using System;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls
{
    /// <summary>
    /// Overlay placed as the last child of a page's Grid: OpenSheetAsync slides a card up from the
    /// bottom with the given view inside, over a backdrop; tapping the backdrop, swiping the
    /// handle down or CloseSheetAsync hides it again. While closed it is invisible and lets every
    /// touch through.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BottomSheet : ContentView
    {
        private const uint AnimationLength = 250;
        private const double BackdropOpacity = 0.4;

        public static readonly BindableProperty CardColorProperty =
            BindableProperty.Create(nameof(CardColor), typeof(Color), typeof(BottomSheet), Color.Default,
                propertyChanged: (b, o, n) => ((BottomSheet)b).card.BackgroundColor = (Color)n);

        public BottomSheet()
        {
            InitializeComponent();

            // A sheet without CardColor set in XAML follows the theme's card colour.
            SetDynamicResource(CardColorProperty, "ThemeColor");
        }

        public Color CardColor
        {
            get => (Color)GetValue(CardColorProperty);
            set => SetValue(CardColorProperty, value);
        }

        public bool IsOpen { get; private set; }

        /// <summary>
        /// Shows view in the sheet, whose card is height high (never more than the space the sheet
        /// covers). With isModuleScrollable the view is put in a ScrollView, so a module taller
        /// than the card can be scrolled. With dimBackground the page behind is darkened. Opening an
        /// open sheet replaces its view.
        /// </summary>
        public async Task OpenSheetAsync(double height, View view, bool isModuleScrollable = false, bool dimBackground = false)
        {
            try
            {
                body.Content = isModuleScrollable
                    ? new ScrollView { Content = view, VerticalScrollBarVisibility = ScrollBarVisibility.Never }
                    : view;

                // A closed sheet has not been laid out yet, so the space it covers is read from
                // the layout it sits in.
                var available = Height > 0 ? Height : (Parent as VisualElement)?.Height ?? -1;
                var cardHeight = available > 0 ? Math.Min(height, available) : height;
                card.HeightRequest = cardHeight;

                if (!IsOpen)
                {
                    IsOpen = true;
                    card.TranslationY = cardHeight;
                    IsVisible = true;
                    InputTransparent = false;

                    await Task.WhenAll(
                        backdrop.FadeTo(dimBackground ? BackdropOpacity : 0, AnimationLength),
                        card.TranslateTo(0, 0, AnimationLength, Easing.CubicOut));
                }
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(BottomSheet), nameof(OpenSheetAsync));
            }
        }

        /// <summary>
        /// Slides the card down and hides the sheet. With boolean true the view shown in it is
        /// released as well (callers pass true once the module has done its work); otherwise it
        /// stays in place until the next OpenSheetAsync.
        /// </summary>
        public async Task CloseSheetAsync(bool boolean = false)
        {
            try
            {
                if (IsOpen)
                {
                    IsOpen = false;
                    InputTransparent = true;

                    await Task.WhenAll(
                        backdrop.FadeTo(0, AnimationLength),
                        card.TranslateTo(0, card.Height > 0 ? card.Height : card.HeightRequest, AnimationLength, Easing.CubicIn));

                    // A sheet reopened during the slide-down stays visible.
                    if (!IsOpen)
                        IsVisible = false;
                }

                if (boolean && !IsOpen)
                    body.Content = null;
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(BottomSheet), nameof(CloseSheetAsync));
            }
        }

        private async void Backdrop_Tapped(object sender, EventArgs e)
        {
            await CloseSheetAsync();
        }

        private async void Handle_Swiped(object sender, SwipedEventArgs e)
        {
            await CloseSheetAsync();
        }
    }
}

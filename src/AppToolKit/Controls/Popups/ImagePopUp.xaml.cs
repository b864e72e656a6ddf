/*
 * Shows an image full-width in a popup page over a dark status bar, with a loader that is hidden
 * after a delay. The bindable Source is copied into the img element through OnPropertyChanged
 * whenever it changes. OnAppearing sets the status bar color and OnDisappearing restores the
 * previous one, so these two calls are meant to pair up. A close tap or a swipe pops the popup
 * from the main page's navigation, and any exception is logged instead of being thrown.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImagePopUp : Rg.Plugins.Popup.Pages.PopupPage
    {
        public ImagePopUp()
        {
            InitializeComponent();
            // Reads the main page's width once, at construction, so Application.Current.MainPage
            // must already be set when the popup is created.
            img.WidthRequest = Application.Current.MainPage.Width;
        }

        public static readonly BindableProperty SourceProperty = BindableProperty.Create("Source", typeof(ImageSource), typeof(ImagePopUp), null, BindingMode.TwoWay);
        public ImageSource Source
        {
            get { 
                return (ImageSource)GetValue(SourceProperty);
            }
            set { 
                SetValue(SourceProperty, value);
            }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            try
            {
                base.OnPropertyChanged(propertyName);
                // Only changes to Source are pushed into img, and every other property change goes
                // only to the base handler.
                if (propertyName == SourceProperty.PropertyName)
                {
                    img.Source = Source;
                }
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(ImagePopUp), nameof(OnPropertyChanged));
            }
        }

        protected override async void OnAppearing()
        {
            GlobalServices.SetStatusBarColor("#E6000000", true);
            base.OnAppearing();
            // The loader stays visible for a fixed one-second delay after the popup appears,
            // without checking whether the image has loaded.
            await Task.Delay(1000);
            loader.IsVisible = false;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            GlobalServices.ReturnLastStatusBarColor();
        }

        private async void Close_Tapped(object sender, EventArgs e)
        {
            try
            {
                await Application.Current.MainPage.Navigation.PopPopupAsync();
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(ImagePopUp), nameof(Close_Tapped));
            }
        }

        private async void SwipeGestureRecognizer_Swiped(object sender, SwipedEventArgs e)
        {
            try
            {
                await Application.Current.MainPage.Navigation.PopPopupAsync();
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(ImagePopUp), nameof(SwipeGestureRecognizer_Swiped));
            }
        }
    }
}

/*
 * Wraps an inner image element so its Source can be bound as an ImageSource. When tapped, it opens
 * an ImagePopUp that shows the same source. The IsBusy flag is set before the popup push and
 * cleared after it, so only one push runs at a time.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls.Popups;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Rg.Plugins.Popup.Extensions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.ImageItem
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RoundedImage : ContentView
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(
        "Source",
        typeof(ImageSource),
        typeof(RoundedImage),
        default(ImageSource),
        BindingMode.OneWay);
        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        private bool IsBusy { get; set; }

        public RoundedImage()
        {
            InitializeComponent();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            try
            {
                base.OnPropertyChanged(propertyName);

                // Every change is forwarded, including null, which clears the inner image.
                if (propertyName == SourceProperty.PropertyName)
                {
                    image.Source = Source;
                }               
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, "RoundedImage", "OnPropertyChanged");
            }
        }

        private async void Image_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Taps that arrive while a push is still being awaited are dropped, which keeps
                // duplicate popups from stacking.
                if (!IsBusy)
                {
                    IsBusy = true;
                    await Application.Current.MainPage.Navigation.PushPopupAsync(new ImagePopUp()
                    {
                        Source = Source,
                    });
                    // The flag is cleared only after the popup push completes.
                    IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                // Clearing the flag here keeps a failed push from blocking all later taps.
                IsBusy = false;
                TrackServices.TrackException(ex, "RoundedImage", "Image_Tapped");
            }
        }
    }
}

/*
 * An Image subclass that opens an ImagePopUp showing its own inherited Source when tapped. The
 * IsBusy flag makes repeated taps during the awaited push open only one popup.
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
    public partial class SimpleImage : Image
    {
        private bool IsBusy { get; set; }

        public SimpleImage()
        {
            InitializeComponent();
        }
        private async void Image_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The flag stays set until the push completes or throws.
                if (!IsBusy)
                {
                    IsBusy = true;
                    await Application.Current.MainPage.Navigation.PushPopupAsync(new ImagePopUp()
                    {
                        Source = Source,
                    });
                    IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                // The flag is reset on failure; otherwise every later tap would be ignored.
                IsBusy = false;
                TrackServices.TrackException(ex, "SimpleImage", "Image_Tapped");
            }
        }
    }
}

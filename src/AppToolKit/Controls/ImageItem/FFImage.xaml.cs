/*
 * Tapping this cached image opens an ImagePopUp showing the same Source on the current main page's
 * popup stack. IsBusy ignores further taps while the push is awaited, and failures are reported to
 * TrackServices instead of propagating.
 */
using System;
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Bridario.MobileApp.Client.AppToolKit.Controls.Popups;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.ImageItem
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FFImage : CachedImage
    {
        #region Public

        #region Constructor

        public FFImage()
        {
            InitializeComponent();
        }


        #endregion


        #endregion

        #region Private

        #region Variables

        /// <summary>
        /// Stays true only while a popup push is awaited, so rapid repeated taps cannot stack
        /// several popups.
        /// </summary>
        private bool IsBusy { get; set; } = false;

        #endregion

        #region Events

        private async void Image_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (IsBusy == false)
                {
                    IsBusy = true;

                    await Application.Current.MainPage.Navigation.PushPopupAsync(new ImagePopUp { Source = this.Source });

                    IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                // Resets the guard on failure; otherwise every later tap would be ignored.
                IsBusy = false;

                TrackServices.TrackException(ex, "SimpleImage", nameof(Image_Tapped));
            }
        }

        #endregion


        #endregion
    }
}

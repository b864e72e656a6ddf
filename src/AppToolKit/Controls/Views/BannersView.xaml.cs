/*
 * Shows banners in a carousel, hides itself when there are none, and records per-banner
 * impressions, views, clicks and swipes through BannersServices. Setting Banners runs InitBanners,
 * which sorts the list, assigns it to carouselView and fades the view in or out. The tap and
 * position handlers read that same sorted list, so their indexes match what is on screen.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.ClientApp.Services.AppServices;
using Bridario.MobileApp.Client.Core.DTOs.AppDTOs.BannersDTOs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BannersView : ContentView
    {
        public static readonly BindableProperty BannersProperty = BindableProperty.Create("Banners", typeof(List<GetAllBannersResponse>), typeof(BannersView), null, BindingMode.OneWay);

        public List<GetAllBannersResponse> Banners
        {
            get { return (List<GetAllBannersResponse>)GetValue(BannersProperty); }
            set { SetValue(BannersProperty, value); }
        }

        public BannersView()
        {
            InitializeComponent();
            // Not awaited: the constructor returns at once, and 1200 ms later the view hides
            // itself if no banners have been set by then.
            CheckAvailibility();
        }


        protected async override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);


            try
            {
                // Only changes to Banners rebuild the carousel; every other property change just
                // goes to the base class.
                if (propertyName == BannersProperty.PropertyName)
                {
                    InitBanners();
                }
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, GetType().Name, nameof(OnPropertyChanged));
            }
        }

        private async void Banner_Tapped(object sender, EventArgs e)
        {
            try
            {
                GetAllBannersResponse banner = (GetAllBannersResponse)((TappedEventArgs)e).Parameter;

                // The link opens before statistics are stored, so a missing or malformed PromoURI
                // throws here and no click is recorded.
                await Launcher.OpenAsync(new Uri(banner.PromoURI));

                await BannersServices.StoreBannerStatisticsAsync(banner, newImprition: 1, newViews: 0, newClicks: 1, newSwipes: 0);
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, GetType().Name, nameof(Banner_Tapped));
            }

        }

        private async void Banners_PositionChanged(object sender, PositionChangedEventArgs e)
        {
            try
            {
                // If ItemsSource is not a List, this falls back to Banners, whose order may differ
                // from the sorted list that is displayed.
                List<GetAllBannersResponse> shownBanners = carouselView.ItemsSource as List<GetAllBannersResponse> ?? Banners;

                await BannersServices.StoreBannerStatisticsAsync(shownBanners[e.CurrentPosition], newImprition: 1, newViews: 1, newClicks: 0, newSwipes: 0);
                // The banner being left gets one swipe, and the banner arrived at gets an
                // impression and a view.
                await BannersServices.StoreBannerStatisticsAsync(shownBanners[e.PreviousPosition], newImprition: 0, newViews: 0, newClicks: 0, newSwipes: 1);
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, GetType().Name, nameof(Banners_PositionChanged));
            }
        }

        private async void CheckAvailibility()
        {
            await Task.Delay(1200);

            if (Banners == null || (Banners != null && Banners.Count == 0))
            {
                InitBanners();
            }
        }

        private async void InitBanners()
        {
            try
            {
                if (Banners == null || (Banners != null && Banners.Count == 0))
                {
                    // Fading out before setting IsVisible to false animates the disappearance
                    // instead of cutting it.
                    await this.FadeTo(0, 250);
                    this.IsVisible = false;
                }
                else
                {
                    IsVisible = true;

                    // The second OrderBy becomes the main key, and its stable sort keeps click
                    // order among ties. Views 3,1,1 with clicks 0,5,2 sort to (1,2),(1,5),(3,0).
                    List<GetAllBannersResponse> shownBanners = Banners.OrderBy(b => b.TotalClicked).OrderBy(b => b.TotalView).ToList();

                    carouselView.ItemsSource = shownBanners;

                    // Records the first banner as shown, because it is on screen before any
                    // position change.
                    await BannersServices.StoreBannerStatisticsAsync(shownBanners[0], newImprition: 1, newViews: 1, newClicks: 0, newSwipes: 0);

                    await this.FadeTo(1, 250);
                }
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, GetType().Name, nameof(InitBanners));
            }
        }
    }
}

/*
 * Displays one promo's details with an image carousel. The constructor builds the XAML, stores the
 * other-promo stack and the page in static properties, hands the promo to the view model's init
 * command, then records the indicator count. The tap handlers move the carousel one image at a
 * time within that count and report any exception.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels.MyPromoViewModels;
using Bridario.MobileApp.Client.Core.DTOs.PromoDTOs;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.MyPromoViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PromoDetails_Page : ContentPage
    {
        /// <summary>
        /// Read only once, after the init command has run, and never refreshed afterwards.
        /// </summary>
        private int CountPicture { get; set; }
        /// <summary>
        /// Each construction overwrites these static properties, so they refer to the most recently
        /// created page.
        /// </summary>
        public static StackLayout OtherPromoStack { get; set; }
        public static ContentPage PageInstance { get; set; }

        public PromoDetails_Page(GetPromoDetailedByIdResponse promo)
        {
            InitializeComponent();
            OtherPromoStack = otherPromoStack;
            PromoDetails_ViewModel.InitPromoCommand.Execute(promo);
            PageInstance = this;
            CountPicture = indicatorView.Count;
        }

        protected override void OnAppearing()
        {
            GlobalServices.SetStatusBarThemeColor("ThemeColor", true);
            base.OnAppearing();
        }

        private void SwipeRight_Tapped(object sender, EventArgs e)
        {
            try
            {
                // With three pictures the positions run from 0 to 2, so a tap at position 2 does
                // nothing.
                if (imgCarouselView.Position < CountPicture - 1)
                {
                    imgCarouselView.Position++;
                }
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, "ImagePopUp", "SwipeRight_Tapped");
            }
        }

        private void SwipeLeft_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Stops at the first image.
                if (imgCarouselView.Position > 0)
                {
                    imgCarouselView.Position--;
                }
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, "ImagePopUp", "SwipeLeft_Tapped");
            }
        }

    }
}

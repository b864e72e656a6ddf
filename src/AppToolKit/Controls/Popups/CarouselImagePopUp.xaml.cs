/*
 * A popup shows a set of images in a carousel with a matching indicator, fed through two bindable
 * properties. When ImageSources changes, empty sources are filtered out, and the remaining count
 * drives the indicator and the right-hand bound of the arrow taps. When Position changes, the
 * carousel moves to that index. Appearing darkens the status bar and hides the loader after a
 * delay; disappearing restores the earlier status bar colour. Close taps and swipes pop the popup.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Popups
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CarouselImagePopUp : PopupPage
	{
		public static readonly BindableProperty ImageSourcesProperty = BindableProperty.Create(nameof(ImageSources), typeof(List<ImageSource>), typeof(CarouselImagePopUp), null, BindingMode.OneWay, null, null);
		public List<ImageSource> ImageSources
		{
			get => (List<ImageSource>)GetValue(ImageSourcesProperty);
			set => SetValue(ImageSourcesProperty, value);
		}

		/// <summary>
		/// Number of non-empty images from the last ImageSources change, used as the upper bound in
		/// SwipeRight_Tapped.
		/// </summary>
		private int CountPicture { get; set; }

		public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselImagePopUp), 0, BindingMode.OneWay, null, null);
		public int Position
		{
			get => (int)GetValue(PositionProperty);
			set => SetValue(PositionProperty, value);
		}

		public CarouselImagePopUp()
		{
			InitializeComponent();
		}

		protected override void OnPropertyChanged(string propertyName = null)
		{
			try
			{
				base.OnPropertyChanged(propertyName);
				if (propertyName == ImageSourcesProperty.PropertyName)
				{
					// If ImageSources is null, this throws and the catch below tracks it. Where is
					// deferred, so Count and the carousel each enumerate the filter again over the
					// same list.
					var imgSources = ImageSources.Where(i => !i.IsEmpty);
					CountPicture = imgSources.Count();
					indicatorView.Count = CountPicture;
					imgCarouselView.ItemsSource = imgSources;
				}
				if (propertyName == PositionProperty.PropertyName)
					imgCarouselView.Position = Position;
			}
			catch (Exception e)
			{
				TrackServices.TrackException(e, "ImagePopUp", "OnPropertyChanged");
			}
		}

		protected override async void OnAppearing()
		{
			GlobalServices.SetStatusBarColor("#E6000000", true);
			base.OnAppearing();
			// The loader stays visible for a fixed second after appearing, whether or not the
			// images have loaded.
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
				await Application.Current.MainPage.Navigation.PopPopupAsync(true);
			}
			catch (Exception ex)
			{
				TrackServices.TrackException(ex, "ImagePopUp", "Close_Tapped");
			}
		}

		private void SwipeRight_Tapped(object sender, EventArgs e)
		{
			try
			{
				// With 3 images, the valid positions are 0 to 2; at 2, 2 < 2 fails, so the
				// carousel stays on the last image without wrapping.
				if (imgCarouselView.Position < CountPicture - 1)
					imgCarouselView.Position++;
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
				// Stops at the first image; there is no wrap to the end.
				if (imgCarouselView.Position > 0)
					imgCarouselView.Position--;
			}
			catch (Exception ex)
			{
				TrackServices.TrackException(ex, "ImagePopUp", "SwipeLeft_Tapped");
			}
		}

		private async void SwipeGestureRecognizer_Swiped(object sender, SwipedEventArgs e)
		{
			try
			{
				// The handler ignores e.Direction, so any swipe routed here closes the popup, as
				// Close_Tapped does.
				await Application.Current.MainPage.Navigation.PopPopupAsync(true);
			}
			catch (Exception ex)
			{
				TrackServices.TrackException(ex, nameof(CarouselImagePopUp), "SwipeGestureRecognizer_Swiped");
			}
		}
	}
}

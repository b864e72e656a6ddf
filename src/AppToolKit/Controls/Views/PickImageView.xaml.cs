/*
 * Shows two tappable entries, camera and gallery, with labels taken from localized resources, and
 * hands the chosen photo to a callback. A tap's string parameter picks which Plugin.Media call
 * runs. Its result is awaited and then passed to the callback. Errors are tracked and, for the
 * pickers, shown as an error toast.
 */
using Bridario.MobileApp.Client.AppToolKit.Enums;
using AppServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Plugin.Media.Abstractions;
using System;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PickImageView : ContentView
	{
		/// <summary>
		/// Overwritten by every pick that returns, so it holds only the latest file.
		/// </summary>
		MediaFile CurrentPictureFile { get; set; }
		/// <summary>
		/// Receives each picked file; only the constructor taking a callback sets it.
		/// </summary>
		Action<MediaFile> IjectImage { get; set; }

		public PickImageView()
		{
			try
			{

				InitializeComponent ();

				InitMenu();
			}
			catch(Exception ex)
			{
			}
		}

		public PickImageView(Action<MediaFile> ijectImage)
		{
			try
			{

				InitializeComponent();

				InitMenu();

				IjectImage = ijectImage;
			}
			catch (Exception ex)
			{
			}
		}

		private void InitMenu()
		{
			cameraLabel.Text = AppServices.LanguageServices.Instance.Resources["Camera"];
			galleryLabel.Text = AppServices.LanguageServices.Instance.Resources["Gallery"];
		}

		private async void Menu_ItemTapped(object sender, EventArgs e)
		{
			try
			{
				// The tap parameter must be one of the strings matched below; any other string, or
				// null, does nothing.
				var gesture = (e as TappedEventArgs).Parameter as string;

				if (gesture != null)
				{

					switch(gesture)
					{
						case "Camera":

							// The callback runs after the picker finishes and gets its result as
							// is, including the null returned when capture fails.
							IjectImage(await PickPictureViaCameraAsync());
							break;
						case "Gallery":

							IjectImage(await PickPictureViaGalleryAsync());
							break;
					}
				}
			}
			catch (Exception ex)
			{
				AppServices.TrackServices.TrackException(ex, "PickImageView", "Menu_ItemTapped");
			}
		}
		#region PROCCESS PHOTO
		async Task<MediaFile> PickPictureViaCameraAsync()
		{
			try
			{
				// The plugin is initialized before every capture, not once per view.
				await Plugin.Media.CrossMedia.Current.Initialize();

				// The photo is saved to the album with its metadata, at medium size and
				// compression quality 35.
				var mediaFile = await Plugin.Media.CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions()
				{
					SaveToAlbum = true,
					SaveMetaData = true,
					Directory = "",
					MaxWidthHeight = 750,
					CompressionQuality = 35,
					PhotoSize = PhotoSize.Medium
				});
			
				CurrentPictureFile = mediaFile;

				return CurrentPictureFile;
			}
			catch (Exception ex)
			{
				AppServices.TrackServices.TrackException(ex, "PickImageView", "PickPictureViaCameraAsync");

				await AppServices.ToastServices.DisplayToastAsync(AppServices.LanguageServices.Instance.Resources["sorry_prblm_camera"], InfoType.Error);
			}
			// Reached only through the catch block, after the toast is shown.
			return null;
		}

		async Task<MediaFile> PickPictureViaGalleryAsync()
		{
			try
			{
				await Plugin.Media.CrossMedia.Current.Initialize();

				// Rotation is requested only when running on Android.
				var mediaFile = await Plugin.Media.CrossMedia.Current.PickPhotoAsync(new PickMediaOptions()
				{
					SaveMetaData = true,
					CompressionQuality = 35,
					MaxWidthHeight = 750,
					PhotoSize = PhotoSize.Medium,
					RotateImage = Device.RuntimePlatform == Device.Android ? true : false
				});

				CurrentPictureFile = mediaFile;

				return CurrentPictureFile;
			}
			catch (Exception ex)
			{
				AppServices.TrackServices.TrackException(ex, "PickImageView", "PickPictureViaGalleryAsync");

				await AppServices.ToastServices.DisplayToastAsync(AppServices.LanguageServices.Instance.Resources["sorry_prblm_gallery"], InfoType.Error);
			}
			return null;
		}
		#endregion
	}
}

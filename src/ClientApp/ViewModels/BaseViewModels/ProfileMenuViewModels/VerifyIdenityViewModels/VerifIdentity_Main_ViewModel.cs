/*
 * Collects two card images and sends them as an identity verification request. Each picture
 * command opens a bottom sheet with an image picker. The picked file is shown through RectoImage
 * or VersoImage and copied as bytes into RectoImageRef or VersoImageRef. The next-step command
 * needs both byte arrays, loads the user and posts both arrays with the user's id. It moves to the
 * next page step only when the post returns true, and IsBusy keeps a second tap from sending a
 * second request.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using Bridario.MobileApp.Client.AppToolKit.Controls;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Xamarin.Forms;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.ClientApp.Services;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page;
using ClientServices = Bridario.MobileApp.Client.ClientApp.Services.ClientServices;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels.VerifyIdenityViewModels
{
    public class VerifIdentity_Main_ViewModel : BaseViewModel
    {
		#region Commands
		private ImageSource rectoImage;
		private ImageSource versoImage;
		private Command getRectoImageCommand;
		private Command getVersoImageCommand;
		private Command goToNextStepCommand;
		#endregion
		#region Command Ref
		/// <summary>
		/// These hold the raw picture bytes that are sent, and the submit step treats null as not
		/// yet picked.
		/// </summary>
		public byte[] RectoImageRef { get; set; }
		public byte[] VersoImageRef { get; set; }
		#endregion
		public VerifIdentity_Main_ViewModel()
		{
			// Both picture commands share SetImageAsync, and the flag chooses which preview and
			// byte array get the picked file.
			GetRectoImageCommand = new Command<BottomSheet>(async (BottomSheet sheet) => {
				await SetImageAsync(sheet, true);
			});
			GetVersoImageCommand = new Command<BottomSheet>(async (BottomSheet sheet) => {
				await SetImageAsync(sheet, false);
			});
			GoToNextStepCommand = new Command(async () => {
				try
				{
					// Taps made while a submission is running are ignored, not queued.
					if (IsBusy is false)
					{
						IsBusy = true;
						// Both sides must be present; if either is missing, a warning toast is
						// shown and nothing is sent.
						if (RectoImageRef != null && VersoImageRef != null)
						{
							//Getting User
							User user = await ClientServices._UserServices.UserServices.GetUserAsync(false);

							//Sending verify identity request
							if (await ClientServices._UserServices.UserServices.PostIdenityRequestAsync(new Core.DTOs.ClientDTO.UserDTOs.VerifyIdenity.PostIdenityReqRequest { 
							Picture1URI = RectoImageRef, 
							Picture2URI = VersoImageRef,
							UserId = user.Id}))
							{
								//Go to next step
								VerifyIdentityPage.GoToNextStep_Command.Execute(null);
								TrackServices.TrackEvent("Post verify identity request", "VerifIdentity_Main_ViewModel", "GoToNextStepCommand", true);
							}
							else
							{
								await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_wrong_posting_verify_identity_request"], InfoType.Error);
							}
						}
						else
						{
							await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["must_recto_verso_cin_card"], InfoType.Warrning);
						}
						// This reset covers success and both toast paths, while an exception
						// resets IsBusy in the catch below.
						IsBusy = false;
					}
				}
				catch (Exception ex)
				{
					IsBusy = false;
					await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
					TrackServices.TrackException(ex, "VerifIdentity_Main_ViewModel", "GoToNextStepCommand");
				}
			});
		}
		#region Bindings
		public ImageSource RectoImage
		{
			get => rectoImage;
			set => SetProperty(ref rectoImage, value);
		}
		public ImageSource VersoImage
		{
			get => versoImage;
			set => SetProperty(ref versoImage, value);
		}
		public Command GetRectoImageCommand
		{
			get => getRectoImageCommand;
			set => SetProperty(ref getRectoImageCommand, value);
		}
		public Command GetVersoImageCommand
		{
			get => getVersoImageCommand;
			set => SetProperty(ref getVersoImageCommand, value);
		}
		public Command GoToNextStepCommand
		{
			get => goToNextStepCommand;
			set => SetProperty(ref goToNextStepCommand, value);
		}
		#endregion
		public async Task SetImageAsync(BottomSheet sheet, bool isRecto)
		{
			try
			{
				// The picker callback runs later, when the user picks a file. Errors inside it are
				// caught by its own try; the outer try only covers opening the sheet.
				await sheet.OpenSheetAsync(Dimensions.BOTTOM_SHEET_SIZE_OVER_SMALL,
				new PickImageView(
				ijectImage: async (MediaFile s) =>
				{
					try
					{
						// A null file leaves both properties unchanged, but the sheet is still
						// closed.
						MemoryStream stream = new MemoryStream();
						if (s != null)
						{
							s.GetStream().CopyTo(stream);
							if (isRecto)
							{
								// The preview reopens the file stream each time the image loads,
								// while the byte array is a single copy taken here.
								RectoImage = ImageSource.FromStream(() => s.GetStream());
								RectoImageRef = stream.ToArray();
							}
							else
							{
								VersoImage = ImageSource.FromStream(() => s.GetStream());
								VersoImageRef = stream.ToArray();
							}
						}
						await sheet.CloseSheetAsync(true);
					}
					catch (Exception ex)
					{
						await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_wrong_stroing_img"], InfoType.Error);
						TrackServices.TrackException(ex, "VerifIdentity_Main_ViewModel", "New PickImageView Action");
					}
				}), true);
			}
			catch (Exception ex)
			{
				await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
				TrackServices.TrackException(ex, "VerifIdentity_Main_ViewModel", "OpenBottomSheetCommand");
			}
		}
	}
}

/*
 * Collects the user's first and last name and an optional profile picture. OpenBottomSheetCommand
 * opens a bottom sheet with PickImageView. Its callback shows the chosen image and keeps a byte
 * copy in PickedImageRef. GoToNextStep rejects blank names, writes the names and picture bytes
 * into AppConfigAuth for later steps, then advances Setup_Profile_Page.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views;
using FFImageLoading.Transformations;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using Plugin.Media.Abstractions;
using Bridario.MobileApp.Client.ClientApp.Views.AuthPages._2_Setup_Profile;
using AppServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.AuthViewModels._2_Setup_Profile_ViewModels.Widgets_ViewModels
{
    public class Setup_User_Info_ViewModel : BaseViewModel
    {
        #region public field
        private Command goToNextStep;
        private Command openBottomSheetCommand;
        private ImageSource pickedImage;
        /// <summary>
        /// Raw bytes of the picked image; null until an image is chosen, and stored as User_Picture
        /// even when null.
        /// </summary>
        private byte[] PickedImageRef { get; set; }
        private string firstName = string.Empty;
        private string lastName = string.Empty;
        #endregion

        public Setup_User_Info_ViewModel()
        {
            //Go Next
            GoToNextStep = new Command(async () =>
            {
                try
                {
                    // Names that are empty or whitespace only, such as " ", are rejected with a
                    // warning and nothing is stored.
                    if (string.IsNullOrWhiteSpace(FirstName) || string.IsNullOrWhiteSpace(LastName))
                    {
                        await AppServices.ToastServices.DisplayToastAsync(AppServices.LanguageServices.Instance.Resources["You_Must_Enter_First_Last_Name"], AppToolKit.Enums.InfoType.Warrning);
                        return;
                    }

                    //Set User Info
                    ClientApp.Configs.AppConfigAuth.User_FirstName = FirstName;
                    ClientApp.Configs.AppConfigAuth.User_LastName = LastName;
                    // Later steps read these AppConfigAuth values; the sign-up request in the
                    // localisation step takes its name and picture fields from them.
                    ClientApp.Configs.AppConfigAuth.User_Picture = PickedImageRef;

                    Setup_Profile_Page.GoToNextStep_Command.Execute(null);
                }
                catch (Exception ex)
                {
                    await AppServices.ToastServices.DisplayToastAsync(AppServices.LanguageServices.Instance.Resources["something_goes_wrong"], AppToolKit.Enums.InfoType.Error);
                    AppServices.TrackServices.TrackException(ex, nameof(Setup_User_Info_ViewModel), "GoToNextStep");
                }
            });

            // The BottomSheet to open must be passed as the command parameter.
            OpenBottomSheetCommand = new Command<BottomSheet>(
                async (BottomSheet bottomSheet) =>
                {
                    try
                    {
                        // PickImageView receives a callback that runs with the chosen MediaFile
                        // once the user picks an image.
                        await bottomSheet.OpenSheetAsync(Dimensions.BOTTOM_SHEET_SIZE_OVER_SMALL, new PickImageView(new System.Action<MediaFile>(async (MediaFile s) =>
                        {
                            try
                            {
                                // FromStream takes a factory, so GetStream is called when the
                                // image is loaded, not here.
                                PickedImage = ImageSource.FromStream(() => s.GetStream());

                                await bottomSheet.CloseSheetAsync(true);

                                // Only when a file was returned are its bytes copied. A fresh
                                // stream is read into memory so the bytes stay available after the
                                // MediaFile is gone.
                                if (s != null)
                                {
                                    MemoryStream ms = new MemoryStream();

                                    s.GetStream().CopyTo(ms);

                                    // Replaces the bytes of any earlier pick.
                                    PickedImageRef = ms.ToArray();
                                }
                            }
                            catch (Exception ex)
                            {
                                await AppServices.ToastServices.DisplayToastAsync(AppServices.LanguageServices.Instance.Resources["something_wrong_stroing_img"], AppToolKit.Enums.InfoType.Error);
                                AppServices.TrackServices.TrackException(ex, nameof(Setup_User_Info_ViewModel), "New PickImageView Action");
                            }

                        })), true);
                    }
                    catch (Exception ex)
                    {
                        await AppServices.ToastServices.DisplayToastAsync(AppServices.LanguageServices.Instance.Resources["something_goes_wrong"], AppToolKit.Enums.InfoType.Error);
                        AppServices.TrackServices.TrackException(ex, nameof(Setup_User_Info_ViewModel), nameof(OpenBottomSheetCommand));
                    }

                });
        }

        public Command GoToNextStep { get => goToNextStep; set => SetProperty(ref goToNextStep, value); }
        public Command OpenBottomSheetCommand { get => openBottomSheetCommand; set => SetProperty(ref openBottomSheetCommand, value); }
        public ImageSource PickedImage { get => pickedImage; set => SetProperty(ref pickedImage, value); }
        public string FirstName { get => firstName; set => SetProperty(ref firstName, value); }
        public string LastName { get => lastName; set => SetProperty(ref lastName, value); }
    }
}

/*
 * Code-behind for a bottom-sheet view where the user enters a new phone number and requests a
 * one-time code for it. The tap handler loads the current user, checks the entry, asks the auth
 * service for the code and reacts to its string reply. On success it replaces the sheet with a
 * confirm view that carries the entered number. Throughout, it drives the profile page's shared
 * busy indicator and bottom-sheet reference.
 */
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels._HomePageViewModels.Widgets_ViewModels.HomePageDetail_ViewModels;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail.TabbedPages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.SheetViews
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ChangePhoneNumber_RequestView : ContentView
	{
		public ChangePhoneNumber_RequestView ()
		{
			InitializeComponent ();

            BindingContext = new ChangePhoneNumber_RequestViewModel();
        }

        /// <summary>
        /// Being async void, this handler catches every exception itself, since no caller can await
        /// it.
        /// </summary>
        private async void Validate_Clicked(object sender, EventArgs e)
        {
            try
            {
                var user = await UserServices.GetUserAsync(false);

                // A null entry gives a null length, which fails the == 8 test and shows the
                // warning. For example, "1234567" (7 characters) or the user's current number is
                // rejected.
                if (phoneNumberEntry.Text?.Length == 8 && phoneNumberEntry.Text != user.PhoneNumber)
                {
                    // The busy indicator turns on only here, and each reply branch below turns it
                    // off again.
                    ProfilePage_ViewModel.SetIsRunningCommand.Execute(true);
                    string res = await AuthServices.RequestChangePhoneNumberOTPAsync(phoneNumberEntry.Text);

                    if (res == "success")
                    {
                        ProfilePage_ViewModel.SetIsRunningCommand.Execute(false);

                        // The current sheet closes before the confirm view opens in a new sheet.
                        await ProfilePage.BottomSheetRef.CloseSheetAsync(true);

                        await ProfilePage.BottomSheetRef.OpenSheetAsync(Dimensions.BOTTOM_SHEET_SIZE_DEFAULT, new ChangePhoneNumber_ConfirmView(phoneNumberEntry.Text), true);
                    }
                    else if (res == "User already exist!")
                    {
                        ProfilePage_ViewModel.SetIsRunningCommand.Execute(false);

                        await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["sorry_phonenumber_exist"], InfoType.Warrning);
                    }
                    else
                    {
                        ProfilePage_ViewModel.SetIsRunningCommand.Execute(false);

                        await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                    }
                }
                else
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["you_have_correct_phone_number"], InfoType.Warrning);
                }
            }
            catch (Exception ex)
            {
                // Resets the indicator in case the exception came after it was turned on.
                ProfilePage_ViewModel.SetIsRunningCommand.Execute(false);
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);

                TrackServices.TrackException(ex, nameof(ChangePhoneNumber_RequestView), nameof(Validate_Clicked));
            }
        }
    }
}

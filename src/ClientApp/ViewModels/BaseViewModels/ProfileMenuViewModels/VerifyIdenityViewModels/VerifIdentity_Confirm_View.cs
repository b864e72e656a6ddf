/*
 * Backs the last step of identity verification. Its one command runs the profile page's command
 * that removes the verify-identity button, then closes the verification page through that page's
 * static pop command.
 */
using Xamarin.Forms;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page;
using Bridario.MobileApp.Client.AppToolKit.Enums;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels.VerifyIdenityViewModels
{
    public class VerifIdentity_Confirm_View : BaseViewModel
    {
		private Command closeVerifyIdentityPageCommand;
		public VerifIdentity_Confirm_View()
		{
			CloseVerifyIdentityPageCommand = new Command(() => {
				// The removal runs before the pop, and both calls go through static command
				// references reached from outside this class.
				_HomePageViewModels.Widgets_ViewModels.HomePageDetail_ViewModels.ProfilePage_ViewModel.RemoveVerifyIdentityButtonCommand.Execute(null);
				VerifyIdentityPage.PopPage_Command.Execute(null);
			});
		}
		#region Binding
		public Command CloseVerifyIdentityPageCommand
		{
			get => closeVerifyIdentityPageCommand;
			set => SetProperty(ref closeVerifyIdentityPageCommand, value);
		}
		#endregion
	}
}

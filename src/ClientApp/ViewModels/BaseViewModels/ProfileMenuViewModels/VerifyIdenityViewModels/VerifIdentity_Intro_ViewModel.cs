/*
 * Drives the intro step of identity verification with two bindable commands. Each forwards to a
 * static command on the verification page: cancel pops the page and next moves to the following
 * step. The class keeps no state beyond the commands.
 */
using Xamarin.Forms;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels.VerifyIdenityViewModels
{
    public class VerifIdentity_Intro_ViewModel : BaseViewModel
    {
		#region Commands
		private Command cancleCommand;
		private Command goToNextStepCommand;
		#endregion
		public VerifIdentity_Intro_ViewModel()
		{
			CancleCommand = new Command(() => {
				VerifyIdentityPage.PopPage_Command.Execute(null);
			});
			GoToNextStepCommand = new Command(() => {
				VerifyIdentityPage.GoToNextStep_Command.Execute(null);
			});
		}
		#region Bindings
		public Command CancleCommand
		{
			get => cancleCommand;
			set => SetProperty(ref cancleCommand, value);
		}
		public Command GoToNextStepCommand
		{
			get => goToNextStepCommand;
			set => SetProperty(ref goToNextStepCommand, value);
		}
		#endregion
	}
}

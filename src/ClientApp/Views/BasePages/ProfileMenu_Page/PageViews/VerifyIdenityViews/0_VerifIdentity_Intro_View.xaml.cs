/*
 * Code-behind for a XAML content view whose markup is compiled at build time; this part only loads
 * that markup.
 */
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels.VerifyIdenityViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.VerifyIdenityViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerifIdentity_Intro_View : ContentView
	{
		public VerifIdentity_Intro_View ()
		{
			// Builds the controls declared in the XAML, so any code touching named elements must
			// run after this call.
			InitializeComponent ();
		}
	}
}

/*
 * Code-behind for a Xamarin.Forms page whose layout is compiled from its XAML, with no added
 * behavior.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.Wallet_Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BoostPage : ContentPage
	{
		public BoostPage ()
		{
			// Builds the controls declared in the XAML; without this call the page shows nothing.
			InitializeComponent ();
		}
	}
}

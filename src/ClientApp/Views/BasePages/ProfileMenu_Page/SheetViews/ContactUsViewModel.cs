/*
 * Declares a view model with only an empty parameterless constructor, so it adds nothing beyond
 * what BaseViewModel provides.
 */
using Bridario.MobileApp.Client.ClientApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.SheetViews
{
    public class ContactUsViewModel : BaseViewModel
    {
        public ContactUsViewModel() { }
    }
}

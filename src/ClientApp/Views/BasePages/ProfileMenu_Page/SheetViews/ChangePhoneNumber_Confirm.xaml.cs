using Bridario.MobileApp.Client.ClientApp.ViewModels;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.SheetViews
{
    /// <summary>
    /// Empty subclass, so this screen's bindings come entirely from BaseViewModel.
    /// </summary>
    public class ChangePhoneNumber_ConfirmViewModel : BaseViewModel
    {
    }
}

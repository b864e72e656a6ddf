/*
 * Empty view model for the profile menu page; any behavior comes from BaseViewModel.
 */
using Bridario.MobileApp.Client.ClientApp.ViewModels;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page
{
    public class ProfileMenu_ViewModel : BaseViewModel
    {
        public ProfileMenu_ViewModel()
        {

        }
    }
}

/*
 * Declares a view model that adds no fields, properties or commands to its base view model.
 */
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.SheetViews
{
    public class ChangePhoneNumber_RequestViewModel : Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModel
    {

        /// <summary>
        /// Runs only the implicit base constructor and does no initialization of its own.
        /// </summary>
        public ChangePhoneNumber_RequestViewModel()
        {
        }
    }
}

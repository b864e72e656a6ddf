/*
 * Declares a view model that adds nothing to BaseViewModel's inherited behavior.
 */
namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views
{
    public class ChangeAddressViewModel : ClientApp.ViewModels.BaseViewModel
    {
        public ChangeAddressViewModel()
        {
        }
    }
}

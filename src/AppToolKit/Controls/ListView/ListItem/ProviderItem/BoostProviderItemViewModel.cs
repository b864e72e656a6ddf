/*
 * A list-item view model that adds nothing to its base class BaseViewModel.
 */
using Bridario.MobileApp.Client.ClientApp.ViewModels;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.ListView.ListItem.ProviderItem
{
    public class BoostProviderItemViewModel : BaseViewModel
    {
        public BoostProviderItemViewModel()
        { }
    }
}

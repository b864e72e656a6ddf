/*
 * Declares a view model that adds nothing to BaseViewModel; its constructor does no work.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ChildCategoriesViewModels
{
    public class ChildCategories_ViewModel : BaseViewModel
    {
        public ChildCategories_ViewModel()
        {
        }
    }
}

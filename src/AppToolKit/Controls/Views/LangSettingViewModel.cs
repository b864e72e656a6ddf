/*
 * Defines a view model that adds no members or behavior beyond BaseViewModel.
 */
using Bridario.MobileApp.Client.ClientApp.ViewModels;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views
{
    public class LangSettingViewModel : BaseViewModel
    {

        public LangSettingViewModel()
        {
         
        }
    }
}

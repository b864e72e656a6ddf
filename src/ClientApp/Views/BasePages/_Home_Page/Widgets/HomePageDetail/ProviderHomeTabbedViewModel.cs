/*
 * Declares a view model that adds nothing to what BaseViewModel supplies.
 */
using Bridario.MobileApp.Client.ClientApp.ViewModels;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail
{
    public class ProviderHomeTabbedViewModel : BaseViewModel
    {
        /// <summary>
        /// Does no setup beyond the implicit base constructor call.
        /// </summary>
        public ProviderHomeTabbedViewModel()
        {
        }
    }
}

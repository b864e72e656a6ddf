/*
 * Declares a view model that adds no state or behavior beyond what BaseViewModel provides.
 */
using Bridario.MobileApp.Client.ClientApp.ViewModels;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail
{
    public class HomeTabbedViewModel : BaseViewModel
    {
        public HomeTabbedViewModel()
        {
        }
    }
}

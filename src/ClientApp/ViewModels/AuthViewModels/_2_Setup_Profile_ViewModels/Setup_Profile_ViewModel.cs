/*
 * Derives from BaseViewModel and adds no state or behaviour of its own; the constructor is empty.
 */
namespace Bridario.MobileApp.Client.ClientApp.ViewModels.AuthViewModels._2_Setup_Profile_ViewModels
{
    public class Setup_Profile_ViewModel : BaseViewModel
    {
        public Setup_Profile_ViewModel()
        {
           
        }
    }
}

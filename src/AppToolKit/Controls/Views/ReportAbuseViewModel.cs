/*
 * Declares a view model that adds no members or behaviour beyond BaseViewModel.
 */
using Bridario.MobileApp.Client.ClientApp.ViewModels;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views
{
    public class ReportAbuseViewModel : BaseViewModel
    {
        public ReportAbuseViewModel()
        {
        }
    }
}

/*
 * Defines a view model that adds nothing beyond what BaseViewModel provides.
 */
using Bridario.MobileApp.Client.ClientApp.ViewModels;


using Xamarin.Forms;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views.Rate {
    public class GetRateViewDetailsViewModel : BaseViewModel {

        /// <summary>
        /// Does no work beyond running the base class constructor.
        /// </summary>
        public GetRateViewDetailsViewModel() 
        {
        }
    }
}

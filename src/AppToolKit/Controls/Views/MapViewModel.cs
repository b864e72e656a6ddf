/*
 * Empty view model for a map view, with no state of its own.
 */
using Bridario.MobileApp.Client.ClientApp.ViewModels;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views
{
    public class MapViewModel : BaseViewModel
    {


        public MapViewModel()
        {
        }

    }
}

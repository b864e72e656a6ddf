/*
 * Picker subclass that adds no members or behavior beyond the base.
 */
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Pickers
{
    public class CustomePicker : Picker
    {
        public CustomePicker()
        {
        }
    }
}

/*
 * Pairs a Xamarin.Forms content view with a check button, set through the constructor or later
 * through the properties; the empty constructor leaves both null.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls.CheckItem;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.ClientApp.Models
{
    public class ProfileMenuItem
    {
        public ProfileMenuItem() { }

        public ProfileMenuItem(ContentView viewItem, CheckButton bottonItem)
        {
            ViewItem = viewItem;
            ButtonItem = bottonItem;
        }

        public ContentView ViewItem { get; set; }
        public CheckButton ButtonItem { get; set; }

    }
}

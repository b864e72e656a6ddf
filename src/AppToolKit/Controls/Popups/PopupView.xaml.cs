/*
 * Wraps a given ContentView in a popup page by adding it to the container layout. With the second
 * constructor, isForced true stops a background tap from closing the popup.
 */
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupView : Rg.Plugins.Popup.Pages.PopupPage
    {
        public PopupView(ContentView view)
        {
            InitializeComponent();
            this.container.Children.Add(view);
        }

        public PopupView(bool isForced, ContentView view)
        {
            InitializeComponent();
            this.container.Children.Add(view);
            CloseWhenBackgroundIsClicked = !isForced;

        }
    }
}

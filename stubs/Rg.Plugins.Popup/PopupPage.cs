// Stand-in for the Rg.Plugins.Popup package (not served here): a popup page is a ContentPage that
// PopupNavigation shows over the current page instead of pushing it on the navigation stack.
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty =
            BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

        public bool CloseWhenBackgroundIsClicked
        {
            get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty);
            set => SetValue(CloseWhenBackgroundIsClickedProperty, value);
        }

        /// <summary>
        /// What the platform calls when the user taps the backdrop around the popup: it closes this
        /// popup unless CloseWhenBackgroundIsClicked is false.
        /// </summary>
        public void SendBackgroundClick()
        {
            if (CloseWhenBackgroundIsClicked)
                Services.PopupNavigation.Instance.RemovePageAsync(this);
        }
    }
}

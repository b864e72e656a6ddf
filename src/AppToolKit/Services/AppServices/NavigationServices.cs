using System;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.AppToolKit.Services.AppServices
{
    /// <summary>
    /// Helpers for the bar colours of the root NavigationPage and for trimming its navigation
    /// stack.
    /// </summary>
    public static class NavigationServices
    {
        /// <summary>
        /// Changes the NavigationBarColor only for the NavigationPages.
        /// No need for Dark theme.
        /// </summary>
        /// <param name="color">The navigationBar Color in hex</param>
        public static void SetNavigationBarColor(string color)
        {
            InitNavigationColor(Color.FromHex(color));
        }
        public static void SetNavigationBarColor(Color color)
        {
            InitNavigationColor(color);
        }

        /// <summary>
        /// Works only when MainPage is a NavigationPage; otherwise the cast gives null and the
        /// exception is logged.
        /// </summary>
        private static void InitNavigationColor(Color color)
        {
            try
            {
                NavigationPage currentNavigationPage = Application.Current.MainPage as NavigationPage;

                // The weighted sum uses components from 0 to 1, so it is scaled to 0-255 before
                // choosing the title colour.
                currentNavigationPage.BarBackgroundColor = color;
                //Set title text color according to background color:
                currentNavigationPage.BarTextColor = (color.R * 0.2126 + color.G * 0.7152 + color.B * 0.0722) * 255 < 127 ?
                    Color.FromHex("#3F3356") : Color.White;
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, "NavigationServices", "InitNavigationColor");
            }
        }

        /// <summary>
        /// Remove all the NavigationStack except the current Page for good Performance,
        /// the PreviewsProvidersPage and the home pages.
        /// </summary>
        /// <param name="currentPageName">The name of the current page</param>
        public static void RemoveAllPreviousNavigationStack(string currentPageName)
        {
            // Entries are kept by substring match on the page's ToString, so any name containing
            // "HomePage", such as "ProviderHomePage", is also kept.
            try
            {
                //Keep the current page, the PreviewsProvidersPage and the home pages.
                for (int i = Application.Current.MainPage.Navigation.NavigationStack.Count - 1; i >= 0; i--)
                {
                    if (Application.Current.MainPage.Navigation.NavigationStack[i] != null &&
                        !Application.Current.MainPage.Navigation.NavigationStack[i].ToString().Contains(currentPageName) &&
                        !Application.Current.MainPage.Navigation.NavigationStack[i].ToString().Contains("PreviewsProvidersPage") &&
                        !Application.Current.MainPage.Navigation.NavigationStack[i].ToString().Contains("ProviderHomePage") &&
                         !Application.Current.MainPage.Navigation.NavigationStack[i].ToString().Contains("HomePage"))
                        Application.Current.MainPage.Navigation.RemovePage(Application.Current.MainPage.Navigation.NavigationStack[i]);
                }
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, "NavigationServices", "RemoveAllPreviousNavigationStack");

            }
        }
    }
}

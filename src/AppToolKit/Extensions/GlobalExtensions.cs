/*
 * Converts a Xamarin.Essentials Placemark into the app's Address, and swaps visibility between two
 * ContentViews with translate and fade animations. The right-to-left step leaves the current view
 * translated to -500. The left-to-right step brings the other view back to translation 0, so
 * calling it after the first step returns the earlier view to its start.
 */
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.AppToolKit.Extensions
{
    public static class GlobalExtensions
    {
        public static Address ToAddress(this Placemark placemark, AddressStatus status, AddressType type, bool includeCountry = true)
        {
            // A null placemark gives zero coordinates and null place names, and FullAddress turns
            // the nulls into empty text, giving ", , " or ", "; Spain, Madrid, Madrid with
            // includeCountry gives "Spain, Madrid, Madrid".
            bool isNull = placemark == null;
            return new Address
            {
                Latitude = isNull ? 0 : placemark.Location.Latitude,
                Longitude = isNull ? 0 : placemark.Location.Longitude,
                Country = placemark?.CountryName,
                State = placemark?.AdminArea,
                City = placemark?.SubAdminArea,
                Status = status,
                Type = type,

                FullAddress = includeCountry ?
                placemark?.CountryName + ", " + placemark?.AdminArea + ", " + placemark?.SubAdminArea :
                placemark?.AdminArea + ", " + placemark?.SubAdminArea
            };
        }
    }

    public static class GoToTheNextView_AnimationExtensions
    {
        /// <summary>
        /// Animate to the next view from the right to the left
        /// </summary>
        /// <param name="currentView">Current View Name</param>
        /// <param name="nextView">Next View Name</param>
        public static async Task GoToTheNextView_RightToTheLeft(this ContentView currentView, ContentView nextView)
        {
            // Slides 500 units left over 500 ms, then drops opacity in 1 ms, so the view is
            // already transparent when IsVisible is cleared.
            await currentView.TranslateTo(-500, 0, 500, Easing.CubicInOut);
            await currentView.FadeTo(0, 1);

            currentView.IsVisible = false;
            nextView.IsVisible = true;

            await nextView.FadeTo(1, 200, Easing.SpringIn);
        }

        /// <summary>
        /// Animate to the previous view from the left to the rigt
        /// </summary>
        /// <param name="currentView">Current View Name</param>
        /// <param name="previousView">Previous View Name</param>
        public static async Task GoToTheNextView_LeftToTheRight(this ContentView currentView, ContentView previousView)
        {
            previousView.IsVisible = true;

            // These three animations are not awaited, so they run together; the returned task
            // finishes after the two 1 ms steps below, while the 500 ms fade and slide may still
            // be running.
            currentView.TranslateTo(500, 0, 500, Easing.CubicInOut);

            previousView.FadeTo(1, 500);
            previousView.TranslateTo(0, 0, 500, Easing.CubicInOut);

            await currentView.FadeTo(0, 1);
            // Moves the current view back to translation 0, so it is in place if it is shown
            // again.
            await currentView.TranslateTo(0, 0, 1, Easing.CubicInOut);

            currentView.IsVisible = false;
        }
    }
}

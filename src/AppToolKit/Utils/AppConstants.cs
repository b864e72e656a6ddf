/*
 * Resource URI prefix into the toolkit's embedded images, ending in a dot.
 */
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.AppToolKit.Utils
{
    public static class AppConstants
    {
        public static string SVG_SOURCE = "resource://Bridario.MobileApp.Client.AppToolKit.Assets.Images.";
    }
}

/*
 * A static, settable color palette for the app: status colors for messages, plus theme colors for
 * text, accent, active and disabled states, and background.
 */
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.AppToolKit.Utils
{
    public static class Colors
    {
        /// <summary>
        /// Every property has a public setter, so any code can change the palette at run time, and
        /// readers see the new value only when they read the property again.
        /// </summary>
        public static Color Information { get; set; } = Color.White;
        public static Color Error { get; set; } = Color.FromHex("#FF647C");
        public static Color Sucess { get; set; } = Color.FromHex("#09E88B");
        public static Color Warrning { get; set; } = Color.FromHex("#F4B549");


        #region application theme

        public static Color TextColor { get; set; } = Color.FromHex("#3F3356");

        public static Color PrimaryColor { get; set; } = Color.FromHex("#FFCC09");

        public static Color ActiveColor { get; set; } = Color.FromHex("#3F3356");

        public static Color DisableColor { get; set; } = Color.FromHex("#B0A8B9");

        public static Color BackgroundColor { get; set; } = Color.FromHex("#F0F3F8");

        public static Color SimpleTextColor { get; set; } = Color.FromHex("#B0A8B9");

        #endregion
    }
}

/*
 * Supplies shared UI sizes as static properties: font sizes chosen by screen width, fixed padding
 * and radius steps, popup sizes derived from the current display, and bottom sheet heights derived
 * from screen height. Font and bottom sheet values are fixed when the class is first initialized,
 * so a later rotation or display change does not alter them, while popup sizes are recomputed on
 * every read. Only font sizes have public setters; the other stored values can change only inside
 * this class.
 */
using LeoJHarris.FormsPlugin.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.AppToolKit.Utils
{
    public static class Dimensions
    {

        /// <summary>
        /// Width comes from Xamarin.Essentials in pixels. A display 1300 pixels wide or more gets
        /// each font size 4 larger, so 1440 gives 14 here and 1080 gives 10. The same test repeats
        /// on every font line below.
        /// </summary>
        public static double FONT_SIZE_EXTRA_SMALL { get; set; } = DeviceDisplay.MainDisplayInfo!.Width >= 1300d ? 14 : 10;
        public static double FONT_SIZE_SMALL { get; set; } = DeviceDisplay.MainDisplayInfo!.Width >= 1300d ? 16 : 12;
        public static double FONT_SIZE_DEFAULT { get; set; } = DeviceDisplay.MainDisplayInfo!.Width >= 1300d ? 18 : 14;
        public static double FONT_SIZE_LESS_LARGE { get; set; } = DeviceDisplay.MainDisplayInfo!.Width >= 1300d ? 19 : 15;
        public static double FONT_SIZE_LARGE { get; set; } = DeviceDisplay.MainDisplayInfo!.Width >= 1300d ? 20 : 16;
        public static double FONT_SIZE_EXTRA_LARGE { get; set; } = DeviceDisplay.MainDisplayInfo!.Width >= 1300d ? 22 : 18;
        public static double FONT_SIZE_OVER_LARGE { get; set; } = DeviceDisplay.MainDisplayInfo!.Width >= 1300d ? 28 : 24;

        public static double PADDING_SIZE_EXTRA_SMALL { get; private set; } = 5;
        public static double PADDING_SIZE_SMALL { get; private set; } = 10;
        public static double PADDING_SIZE_DEFAULT { get; private set; } = 15;
        public static double PADDING_SIZE_LARGE { get; private set; } = 20;
        public static double PADDING_SIZE_EXTRA_LARGE { get; private set; } = 25;
        public static double PADDING_SIZE_OVER_LARGE { get; private set; } = 30;

        public static double RADIUS_SMALL { get; private set; } = 5;
        public static double RADIUS_DEFAULT { get; private set; } = 10;
        public static double RADIUS_LARGE { get; private set; } = 15;
        public static double RADIUS_EXTRA_LARGE { get; private set; } = 20;

        /// <summary>
        /// Same steps as the RADIUS values above, but typed as float.
        /// </summary>
        public static float CORNER_RADIUS_SMALL { get; private set; } = 5;
        public static float CORNER_RADIUS_DEFAULT { get; private set; } = 10;
        public static float CORNER_RADIUS_LARGE { get; private set; } = 15;
        public static float CORNER_RADIUS_EXTRA_LARGE { get; private set; } = 20;

        public static Size POPUP_SIZE_TINY { get => new Size(100, 100); }
        /// <summary>
        /// Pixel size is divided by density to get device-independent units, then scaled. For
        /// example, 1080 x 2340 at density 2.625 gives about 370 x 223 here.
        /// </summary>
        public static Size POPUP_SIZE_SMALL { get => new Size((DeviceDisplay.MainDisplayInfo!.Width / DeviceDisplay.MainDisplayInfo!.Density) * 0.9, (DeviceDisplay.MainDisplayInfo!.Height / DeviceDisplay.MainDisplayInfo!.Density) * 0.25); }
        public static Size POPUP_SIZE_MEDIUM { get => new Size((DeviceDisplay.MainDisplayInfo!.Width / DeviceDisplay.MainDisplayInfo!.Density) * 0.7, (DeviceDisplay.MainDisplayInfo!.Height / DeviceDisplay.MainDisplayInfo!.Density) * 0.6); }
        public static Size POPUP_SIZE_LARGE { get => new Size((DeviceDisplay.MainDisplayInfo!.Width / DeviceDisplay.MainDisplayInfo!.Density) * 0.9, (DeviceDisplay.MainDisplayInfo!.Height / DeviceDisplay.MainDisplayInfo!.Density) * 0.8); }

        /// <summary>
        /// Read once, in pixels, without dividing by density. It must stay declared above the
        /// bottom sheet properties: static initializers run in textual order, so a property placed
        /// before this field would read 0.
        /// </summary>
        private static readonly double _HeightScreen = DeviceDisplay.MainDisplayInfo!.Height;
        /// <summary>
        /// Three tiers: above 1800, above 1000 up to 1800, and 1000 or less. A 2340 pixel screen
        /// gives 2340 / 17, about 138. A 1280 screen gives 1280 / 9, about 142. A 900 screen gives
        /// 450.
        /// </summary>
        public static double BOTTOM_SHEET_SIZE_OVER_SMALL { get; private set; } = _HeightScreen > 1800 ? _HeightScreen / 17 : _HeightScreen > 1000 ? _HeightScreen / 9 : _HeightScreen / 2;
        public static double BOTTOM_SHEET_SIZE_EXTRA_SMALL { get; private set; } = _HeightScreen > 1800 ? _HeightScreen / 13 : _HeightScreen > 1000 ? _HeightScreen / 9 : _HeightScreen / 1.8;
        public static double BOTTOM_SHEET_SIZE_SMALL { get; private set; } = _HeightScreen > 1800 ? _HeightScreen / 9 : _HeightScreen > 1000 ? _HeightScreen / 7.5 : _HeightScreen;
        public static double BOTTOM_SHEET_SIZE_LESS_SMALL { get; private set; } = _HeightScreen > 1800 ? _HeightScreen / 7 : _HeightScreen > 1000 ? _HeightScreen / 5 : _HeightScreen;
        public static double BOTTOM_SHEET_SIZE_DEFAULT { get; private set; } = _HeightScreen > 1800 ? _HeightScreen / 5 : _HeightScreen > 1000 ? _HeightScreen / 3 : _HeightScreen;
        public static double BOTTOM_SHEET_SIZE_LARGE { get; private set; } = _HeightScreen > 1800 ? _HeightScreen / 4 : _HeightScreen > 1000 ? _HeightScreen / 2 : _HeightScreen;
        public static double BOTTOM_SHEET_SIZE_EXTRA_LARGE { get; private set; } = _HeightScreen > 1800 ? _HeightScreen / 3.5 : _HeightScreen > 1000 ? _HeightScreen / 1.5 : _HeightScreen;
        /// <summary>
        /// Only two tiers here: above 1800 gives a third of the height, and anything else gives the
        /// full height.
        /// </summary>
        public static double BOTTOM_SHEET_SIZE_FULL_SIZE { get; private set; } = _HeightScreen > 1800 ? _HeightScreen / 3 : _HeightScreen;
    }
}

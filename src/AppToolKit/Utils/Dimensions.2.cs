/*
 * Holds shared layout, font, animation and video constants, most chosen per platform. Each
 * platform-dependent field compares Device.RuntimePlatform with Device.iOS once during static
 * initialization, taking the first value on iOS and the second on every other platform; values
 * then stay fixed for the process. Bottom sheet sizes are fractions, and animation lengths are
 * uint so they fit Xamarin.Forms animation methods, which take milliseconds.
 */
using Bridario.MobileApp.Client.AppToolKit.Utils;
using System;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.AppToolKit.Utils
{
    /// <summary>
    /// Static readonly rather than const, because the platform is only known at run time.
    /// </summary>
    public static class Dimensions
    {
        /// <summary>
        /// Action Sheet Items Height
        /// </summary>
        public static readonly double ActionSheetItemsHeight = Device.RuntimePlatform == Device.iOS ? 44 : 30;

        /// <summary>
        /// Bottom Sheet Size
        /// </summary>
        public static readonly double BottomSheetFullSize = Device.RuntimePlatform == Device.iOS ? 1.065 : 0.85;
        /// <summary>
        /// These sizes descend from 1 through 0.825, 0.7, 0.57 and 0.5 to 0.3 and match on every
        /// platform, unlike BottomSheetFullSize, which is 1.065 on iOS and 0.85 elsewhere.
        /// </summary>
        public static readonly double BottomSheetExtraLarge = 1;
        public static readonly double BottomSheetLarge = 0.825;
        public static readonly double BottomSheetMedium = 0.7;
        public static readonly double BottomSheetSmall = 0.57;
        /// <summary>
        /// Same value as BOTTOM_SHEET_SIZE_EXTRA_SMALL below, the field RecentlyCalledItem uses;
        /// the two are separate, so changing one does not move the other.
        /// </summary>
        public static readonly double BottomSheetExtraSmall = 0.5;
        public static readonly double BottomSheetMiniSize = 0.3;

        /// <summary>
        /// Banner Sizes
        /// </summary>
        public static readonly double Banner_Height = Device.RuntimePlatform == Device.iOS ? 45 : 35;

        //============================== Controls =============================// 

        #region Buttons

        /// <summary>
        /// Button Size
        /// </summary>
        public static readonly double ButtonSize = Device.RuntimePlatform == Device.iOS ? 40 : 30;
        #endregion

        #region SearchPage

        /// <summary>
        /// Search Page Search EntrySize
        /// </summary>
        public static readonly double SearchPageSearchEntrySize = Device.RuntimePlatform == Device.iOS ? 40 : 30;

        #endregion 

        #region Main Page

        /// <summary>
        /// Pages Header
        /// </summary>
        public static readonly double MainPage_Header_Large = Device.RuntimePlatform == Device.iOS ? 50 : 40;
        /// <summary>
        /// Headers step down from Large: iOS 50, 35, 25; elsewhere 40, 30, 20.
        /// </summary>
        public static readonly double MainPage_Header_Medium = Device.RuntimePlatform == Device.iOS ? 35 : 30;
        public static readonly double MainPage_Header_Small = Device.RuntimePlatform == Device.iOS ? 25 : 20;

        /// <summary>
        /// Contact Header
        /// </summary>
        public static readonly double MainPage_Main_Items_HeaderIcon_Height = Device.RuntimePlatform == Device.iOS ? 50 : 40;
        /// <summary>
        /// Equal to the height on each platform, keeping the icon box square: 50 by 50 on iOS, 40
        /// by 40 elsewhere.
        /// </summary>
        public static readonly double MainPage_Main_Items_HeaderIcon_Width = Device.RuntimePlatform == Device.iOS ? 50 : 40;

        #endregion

        #region Splash Page

        /// <summary>
        /// Splash Page Animations
        /// </summary>
        public static readonly double Splash_Page_Savely_Connect_Label_TranslationY = Device.RuntimePlatform == Device.iOS ? 40 : 30;
        /// <summary>
        /// For example Timeout is 800 ms on iOS and 600 elsewhere; four of the six iOS lengths,
        /// including Timeout_3 at 1200 versus 900, are a third longer.
        /// </summary>
        public static readonly uint Splash_Page_Animations_Timeout = Device.RuntimePlatform == Device.iOS ? 800u : 600u;
        public static readonly uint Splash_Page_Animations_Timeout_2 = Device.RuntimePlatform == Device.iOS ? 400u : 300u;
        public static readonly uint Splash_Page_Animations_Timeout_3 = Device.RuntimePlatform == Device.iOS ? 1200u : 900u;
        public static readonly uint Splash_Page_Animations_Timeout_4 = Device.RuntimePlatform == Device.iOS ? 500u : 400u;
        public static readonly uint Splash_Page_Animations_Timeout_5 = Device.RuntimePlatform == Device.iOS ? 600u : 450u;
        public static readonly uint Splash_Page_Animations_Timeout_6 = Device.RuntimePlatform == Device.iOS ? 300u : 250u;

        #endregion

        //============================== Fonts =============================//

        /// <summary>
        /// Font Sizes
        /// </summary>
        public static readonly double FONT_SIZE_HUGE = Device.RuntimePlatform == Device.iOS ? 25 : 20;
        /// <summary>
        /// iOS sizes exceed the others by 3 to 5 units, e.g. DEFAULT is 17 versus 13.
        /// </summary>
        public static readonly double FONT_SIZE_LARGE = Device.RuntimePlatform == Device.iOS ? 30 : 25;
        public static readonly double FONT_SIZE_DEFAULT = Device.RuntimePlatform == Device.iOS ? 17 : 13;
        public static readonly double FONT_SIZE_MEDIUM = Device.RuntimePlatform == Device.iOS ? 15 : 12;
        public static readonly double FONT_SIZE_SMALL = Device.RuntimePlatform == Device.iOS ? 13 : 10;
        public static readonly double FONT_SIZE_EXTRA_SMALL = Device.RuntimePlatform == Device.iOS ? 11 : 8;

        // ========================== Bottom Sheet ======================//

        public static readonly double BOTTOM_SHEET_SIZE_EXTRA_SMALL = 0.5;

        //========================= Video Formatting =========================//

        public static readonly double VIDEO_WIDTH = 480d;
        /// <summary>
        /// With VIDEO_WIDTH this gives a 480 by 800 portrait frame, width to height 0.6, the same
        /// on every platform.
        /// </summary>
        public static readonly double VIDEO_HEIGHT = 800d;

    }
}

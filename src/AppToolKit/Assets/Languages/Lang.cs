using System.Globalization;
using System.Resources;

namespace Bridario.MobileApp.Client.AppToolKit.Assets.Languages
{
    /// <summary>
    /// Access to the texts of Lang.resx (English, neutral) and its culture files.
    /// </summary>
    public class Lang
    {
        static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ?? (resourceManager = new ResourceManager("Bridario.MobileApp.Client.AppToolKit.Assets.Languages.Lang", typeof(Lang).Assembly));

        /// <summary>
        /// Culture the static texts below are read in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string KM => ResourceManager.GetString("KM", Culture);
        public static string Notes => ResourceManager.GetString("Notes", Culture);
        public static string Verified_identity => ResourceManager.GetString("Verified_identity", Culture);
    }
}

namespace Bridario.MobileApp.Client.Shared.Configs
{
    /// <summary>
    /// Telemetry keys; placeholders, as in HeaderConfig.
    /// </summary>
    public static class AppConfig
    {
        public static string AppCenterAndroidKey { get; set; } = "<APPCENTER_ANDROID_KEY>";
        public static string AppCenterIOSKey { get; set; } = "<APPCENTER_IOS_KEY>";
    }
}

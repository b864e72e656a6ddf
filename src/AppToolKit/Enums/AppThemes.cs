namespace Bridario.MobileApp.Client.AppToolKit.Enums
{
    /// <summary>
    /// App theme; stored as int in Preferences "AppTheme".
    /// </summary>
    public enum AppThemes
    {
        Light = 0,
        Dark = 1
    }
}

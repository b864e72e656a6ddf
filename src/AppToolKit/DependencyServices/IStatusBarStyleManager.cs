namespace Bridario.MobileApp.Client.AppToolKit.DependencyServices
{
    /// <summary>
    /// Status bar colour, implemented by the platform project and reached through DependencyService.
    /// The colour is a hex string such as "#FFCC09".
    /// </summary>
    public interface IStatusBarStyleManager
    {
        /// <summary>Sets the bar colour for the dark theme.</summary>
        void SetDarkTheme(string hexColor);

        /// <summary>Sets the bar colour for the light theme.</summary>
        void SetLightTheme(string hexColor);
    }
}

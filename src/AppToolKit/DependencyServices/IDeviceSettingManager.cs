namespace Bridario.MobileApp.Client.AppToolKit.DependencyServices
{
    /// <summary>
    /// Location settings of the device, implemented by the platform project and reached through
    /// DependencyService.
    /// </summary>
    public interface IDeviceSettingManager
    {
        /// <summary>Opens the device's location (GPS) settings.</summary>
        void OpenGPS();

        /// <summary>Asks the user for the location permission.</summary>
        void RequestLocationPermission();

        bool IsGpsEnable();
    }
}

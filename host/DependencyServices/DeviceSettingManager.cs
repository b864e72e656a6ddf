// The platform's location settings: the GPS is on; opening the settings or asking for the
// permission is printed.
using System;
using Bridario.MobileApp.Client.AppToolKit.DependencyServices;

namespace Host.DependencyServices
{
    public sealed class DeviceSettingManager : IDeviceSettingManager
    {
        public void OpenGPS() => Console.WriteLine("[device] open the location settings");

        public void RequestLocationPermission() => Console.WriteLine("[device] ask for the location permission");

        public bool IsGpsEnable() => true;
    }
}

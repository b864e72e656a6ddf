// Starts the app as the phone platform does: Forms set up, the app's platform services registered,
// the settings applied, then the App created on the main thread and its start raised.
using System;
using Bridario.MobileApp.Client;
using Bridario.MobileApp.Client.AppToolKit.DependencyServices;
using Bridario.MobileApp.Client.AppToolKit.Plugins.AppleClient;
using Bridario.MobileApp.Client.Infrastructure.API.Configs;
using Host.DependencyServices;
using Host.Forms;
using Xamarin.Forms;

namespace Host
{
    public static class AppHost
    {
        static bool registered;

        /// <summary>
        /// Creates the App on the main thread and raises its start (OnStart); pages then appear as
        /// the app navigates. Settings come from the environment: API_URL (the server) and
        /// APP_DATA_DIR (the device's storage, read once per process by the Xamarin.Essentials
        /// stand-in). Each call starts a new App, as a new launch of the process would.
        /// </summary>
        public static App Start()
        {
            FormsPlatform.Init();
            if (!registered)
            {
                DependencyService.Register<IStatusBarStyleManager, StatusBarStyleManager>();
                DependencyService.Register<IDeviceSettingManager, DeviceSettingManager>();
                DependencyService.Register<INetworkServices, NetworkServices>();
                DependencyService.Register<IAppleSignInService, AppleSignInService>();
                registered = true;
            }

            // BaseURI is computed once from BaseGatewayUrl, so both are set.
            var apiUrl = Environment.GetEnvironmentVariable("API_URL");
            if (!string.IsNullOrWhiteSpace(apiUrl))
            {
                BaseConfig.BaseGatewayUrl = apiUrl.TrimEnd('/');
                BaseConfig.BaseURI = BaseConfig.BaseGatewayUrl + "/" + BaseConfig.CurrentVersion;
            }

            return FormsPlatform.Invoke(() =>
            {
                var app = new App();
                app.SendStart();
                return app;
            });
        }
    }
}

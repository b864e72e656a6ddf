// The platform's status bar: no bar is drawn here, so the colour it is given is printed.
using System;
using Bridario.MobileApp.Client.AppToolKit.DependencyServices;

namespace Host.DependencyServices
{
    public sealed class StatusBarStyleManager : IStatusBarStyleManager
    {
        public void SetDarkTheme(string hexColor) => Console.WriteLine($"[device] status bar {hexColor} (dark theme)");

        public void SetLightTheme(string hexColor) => Console.WriteLine($"[device] status bar {hexColor} (light theme)");
    }
}

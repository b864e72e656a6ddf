// Stand-in for the Microsoft.AppCenter.Analytics package (not served here): events are printed
// to the console, nothing is sent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
        /// <summary>
        /// Held in memory only, unlike App Center, which keeps this setting across app launches.
        /// </summary>
        static bool enabled = true;

        public static Task SetEnabledAsync(bool enabled)
        {
            Analytics.enabled = enabled;
            Console.WriteLine($"[AppCenter] analytics {(enabled ? "enabled" : "disabled")}");
            return Task.CompletedTask;
        }

        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            if (!enabled)
                return;

            var details = properties == null ? "" : " " + string.Join(", ", properties.Select(p => $"{p.Key}={p.Value}"));
            Console.WriteLine($"[AppCenter] event {name}{details}");
        }
    }
}

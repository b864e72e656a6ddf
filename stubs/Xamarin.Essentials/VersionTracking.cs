// Stand-in for Xamarin.Essentials VersionTracking (the package's netstandard build throws here):
// the current version is the app's assembly version (the assembly of Application.Current, else the
// entry assembly); Track() records each version seen in Preferences.
using System;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        const string versionsKey = "VersionTracking.Versions";

        static Assembly AppAssembly =>
            Application.Current?.GetType().Assembly ?? Assembly.GetEntryAssembly() ?? typeof(VersionTracking).Assembly;

        // "major.minor.build", e.g. "1.0.0".
        public static string CurrentVersion => AppAssembly.GetName().Version?.ToString(3) ?? "1.0.0";

        public static void Track()
        {
            var seen = Preferences.Get(versionsKey, string.Empty)
                .Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries)
                .ToList();
            if (!seen.Contains(CurrentVersion))
            {
                seen.Add(CurrentVersion);
                Preferences.Set(versionsKey, string.Join("|", seen));
            }
        }
    }
}

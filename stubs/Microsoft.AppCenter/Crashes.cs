// Stand-in for the Microsoft.AppCenter.Crashes package (not served here): reported errors are
// printed to the console, nothing is sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            var details = properties == null ? "" : " " + string.Join(", ", properties.Select(p => $"{p.Key}={p.Value}"));
            Console.WriteLine($"[AppCenter] error {exception?.GetType().Name}: {exception?.Message}{details}");
        }
    }
}

// Stand-in for the Microsoft.AppCenter package (not served here; telemetry is an outside service):
// nothing is sent anywhere, what the app hands over is printed to the console.
using System;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static LogLevel LogLevel
        {
            set => Console.WriteLine($"[AppCenter] log level {value}");
        }

        // The app secret is not printed.
        public static void Start(string appSecret, params Type[] services)
        {
            Console.WriteLine($"[AppCenter] started with {string.Join(", ", (services ?? new Type[0]).Select(s => s.Name))}");
        }
    }

    public enum LogLevel
    {
        Verbose = 2
    }
}

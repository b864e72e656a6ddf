// Stand-ins for the Xamarin.Essentials device actions the app asks for (the package's netstandard
// build throws here): PhoneDialer, Clipboard, Launcher and Share do what they are asked on this
// "device", and print it to the console so a run can be read.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
                throw new ArgumentNullException(nameof(number));

            Console.WriteLine($"[Device] PhoneDialer: calling {number}");
        }
    }

    public static class Clipboard
    {
        // What was last copied.
        internal static string Text { get; private set; }

        public static Task SetTextAsync(string text)
        {
            Text = text;
            Console.WriteLine($"[Device] Clipboard: {text}");
            return Task.CompletedTask;
        }
    }

    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));

            Console.WriteLine($"[Device] Launcher: opening {uri}");
            return Task.CompletedTask;
        }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            Console.WriteLine($"[Device] Share: {request.Text} {request.Uri}".TrimEnd());
            return Task.CompletedTask;
        }
    }

    public class ShareTextRequest
    {
        public string Text { get; set; }

        public string Uri { get; set; }
    }
}

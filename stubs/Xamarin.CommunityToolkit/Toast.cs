// Stand-in for the Xamarin.CommunityToolkit package (not served here): the toast. With no screen
// here, DisplayToastAsync prints the toast's text to the console and completes.
using System;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views.Options
{
    public class ToastOptions
    {
        public MessageOptions MessageOptions { get; set; }

        public Color BackgroundColor { get; set; }

        public CornerRadius CornerRadius { get; set; }

        public TimeSpan Duration { get; set; }
    }

    public class MessageOptions
    {
        public string Message { get; set; }

        public Thickness Padding { get; set; }
    }
}

namespace Xamarin.CommunityToolkit.Extensions
{
    public static class VisualElementExtension
    {
        public static Task DisplayToastAsync(this VisualElement element, ToastOptions options)
        {
            Console.WriteLine("[toast] " + options?.MessageOptions?.Message);
            return Task.CompletedTask;
        }
    }
}

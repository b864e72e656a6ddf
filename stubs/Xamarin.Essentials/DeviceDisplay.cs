// Stand-in for Xamarin.Essentials DeviceDisplay (the package's netstandard build throws here):
// the screen of a common phone, in pixels, so the app's sizes (computed in static initializers) work.
namespace Xamarin.Essentials
{
    public static class DeviceDisplay
    {
        // 1080 x 2340 pixels at 2.75 pixels per unit: about 393 x 851 device-independent units.
        public static DisplayInfo MainDisplayInfo { get; } = new DisplayInfo(1080, 2340, 2.75);
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        public double Width { get; }

        public double Height { get; }

        public double Density { get; }
    }
}

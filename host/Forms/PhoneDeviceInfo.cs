// Device.Info: the screen of a phone held upright, 1080 x 2340 pixels at 2.75 pixels per unit
// (the same display the Xamarin.Essentials stand-in reports).
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host.Forms
{
    public sealed class PhoneDeviceInfo : DeviceInfo
    {
        public const double PixelWidth = 1080, PixelHeight = 2340, Density = 2.75;

        public PhoneDeviceInfo() => CurrentOrientation = DeviceOrientation.Portrait;

        public override Size PixelScreenSize => new Size(PixelWidth, PixelHeight);

        public override Size ScaledScreenSize => new Size(PixelWidth / Density, PixelHeight / Density);

        public override double ScalingFactor => Density;
    }
}

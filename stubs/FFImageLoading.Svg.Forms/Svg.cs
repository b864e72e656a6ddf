// Stand-in for the FFImageLoading.Svg.Forms package (not served here): SvgCachedImage, a cached
// image whose Source names an SVG (or PNG) file, and SvgImageSource, an image source for buttons
// naming an SVG file, optionally drawn in grey.
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace FFImageLoading.Svg.Forms
{
    public class SvgCachedImage : CachedImage
    {
    }

    public class SvgImageSource : ImageSource
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(string), typeof(SvgImageSource), null,
                propertyChanged: (b, o, n) => ((SvgImageSource)b).OnSourceChanged());

        public string Source
        {
            get => (string)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public bool GrayScale { get; set; }

        public override bool IsEmpty => string.IsNullOrEmpty(Source);
    }
}

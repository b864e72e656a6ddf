// Stand-in for the FFImageLoading.Transformations package (not served here): the transformations
// the XAML puts on cached images, as values holding their settings (the platform renderer would
// apply them to the image).
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public enum CornerTransformType
    {
        AllRounded,
        AllCut
    }

    /// <summary>Rounds or cuts each corner by its own size.</summary>
    public class CornersTransformation : ITransformation
    {
        public double TopLeftCornerSize { get; set; }

        public double TopRightCornerSize { get; set; }

        public double BottomLeftCornerSize { get; set; }

        public double BottomRightCornerSize { get; set; }

        public CornerTransformType CornersTransformType { get; set; } = CornerTransformType.AllRounded;
    }

    /// <summary>Crops the image to a circle.</summary>
    public class CircleTransformation : ITransformation
    {
    }

    /// <summary>Rounds all corners by CornerRadius.</summary>
    public class RoundedTransformation : ITransformation
    {
        public double CornerRadius { get; set; }
    }
}

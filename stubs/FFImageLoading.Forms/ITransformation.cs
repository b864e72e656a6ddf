// Stand-in for the FFImageLoading package (not served here): the type of the transformations that
// a CachedImage applies to its image. No FFImageLoading.Work.ImageSource type here on purpose: it
// would clash with Xamarin.Forms.ImageSource in files that import both namespaces.
namespace FFImageLoading.Work
{
    public interface ITransformation
    {
    }
}

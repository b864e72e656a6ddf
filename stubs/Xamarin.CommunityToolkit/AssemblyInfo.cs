// Stand-in for the Xamarin.CommunityToolkit package (not served here): the XAML namespace
// http://xamarin.com/schemas/2020/toolkit maps to the stand-in's namespaces.
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.UI.Views")]
[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.Behaviors")]
[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.Converters")]
[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.Effects")]

namespace Xamarin.CommunityToolkit.ObjectModel
{
    // The app imports this namespace but uses none of its types; this keeps the namespace present.
    internal static class NamespaceAnchor
    {
    }
}

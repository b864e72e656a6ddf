/*
 * A Xamarin.Forms view with no logic of its own; all its content comes from the paired, compiled
 * XAML.
 */
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Shimmer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChildCatItemShimmer : ContentView
    {
        public ChildCatItemShimmer()
        {
            // Builds the children declared in XAML; without this call the view shows nothing.
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a ContentView whose whole layout comes from its XAML, compiled at build time.
 */
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views.Shimmer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProviderItemShimmer : ContentView
    {
        public ProviderItemShimmer()
        {
            // Builds the view from that markup; without this call the view stays empty.
            InitializeComponent();
        }
    }
}

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Shimmer
{
    /// <summary>
    /// Placeholder of the "recently contacted" strip while it loads.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecentlyCalledItemShimmer : ContentView
    {
        public RecentlyCalledItemShimmer()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a XAML content view compiled at build time, whose constructor only loads that
 * markup.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls.Shimmer.Behaviours;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views.Shimmer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PromoItemShimmer : ContentView
    {
        public PromoItemShimmer()
        {
            // Builds the elements declared in the XAML, so named elements stay null until this
            // call runs.
            InitializeComponent();
        }
    }
}

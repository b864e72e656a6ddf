/*
 * Code-behind for a XAML-defined placeholder view that adds no logic beyond loading its compiled
 * markup.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls.Shimmer.Behaviours;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Bridario.MobileApp.Client.AppToolKit.Utils;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views.Shimmer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubsCheckBoxItemShimmer : ContentView
    {
        public SubsCheckBoxItemShimmer()
        {
            // Builds the elements declared in the paired XAML, so named children are unusable
            // before this call.
            InitializeComponent();
        }
    }
}

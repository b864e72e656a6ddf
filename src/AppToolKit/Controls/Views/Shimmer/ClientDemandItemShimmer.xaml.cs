/*
 * Code-behind for a ContentView whose layout is defined in its compiled XAML; the constructor only
 * loads that markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.AppToolKit.Controls.Shimmer.Behaviours;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views.Shimmer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClientDemandItemShimmer : ContentView
    {
        public ClientDemandItemShimmer()
        {
            // Builds the child elements from the XAML; without this call the view renders empty.
            InitializeComponent();
        }
    }
}

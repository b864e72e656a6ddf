/*
 * Code-behind for a XAML-compiled content view that only loads its markup and adds no logic or
 * state of its own.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.AuthPages._2_Setup_Profile.Widgets
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Setup_User_Localisation_View : ContentView
    {
        public Setup_User_Localisation_View()
        {
            // Builds the controls declared in the compiled XAML, so named elements stay unset
            // until this runs.
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a XAML content view that only loads its compiled markup on construction.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.AuthPages._2_Setup_Profile.Widgets
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Setup_User_Info_View : ContentView
    {
        public Setup_User_Info_View()
        {
            // Named elements from the markup exist only after this call.
            InitializeComponent();
        }
    }
}

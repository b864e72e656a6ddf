/*
 * Code-behind for a content view whose layout is defined in compiled XAML; its constructor just
 * builds that layout.
 */
using Bridario.MobileApp.Client.ClientApp.ViewModels.AuthViewModels._2_Setup_Profile_ViewModels.Widgets_ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.AuthPages._2_Setup_Profile.Widgets;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class Setup_User_Type_View : ContentView
{
    public Setup_User_Type_View()
    {
        // InitializeComponent is generated from the XAML. Without this call the view shows nothing
        // and its named elements stay null.
        InitializeComponent();
    }
}

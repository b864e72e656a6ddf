/*
 * Code-behind for a view whose layout is declared in XAML; the class only loads that markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Shimmer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatRoomItemShimmer : ContentView
    {
        public ChatRoomItemShimmer()
        {
            // Builds the controls declared in the paired XAML, without which the view would show
            // no content.
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a Button whose appearance is set in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Buttons
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SimpleButton : Button
    {
        public SimpleButton()
        {
            // Applies the XAML-defined properties to this button.
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a second Button variant, styled by its own compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Buttons
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SimpleButtonOutlined : Button
    {
        public SimpleButtonOutlined()
        {
            // Applies this variant's XAML-defined properties to the button.
            InitializeComponent();
        }
    }
}

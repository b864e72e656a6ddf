using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views
{
    /// <summary>
    /// Numbered bubble of the sign-up stepper. Visual states "Selected" (current or done step)
    /// and "Unselected" colour it; IsChecked shows a check mark in place of the number once the
    /// step is done.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AuthStepperView : Xamarin.Forms.PancakeView.PancakeView
    {
        private bool isChecked;

        public AuthStepperView()
        {
            InitializeComponent();
        }

        public string Text
        {
            get => stepLabel.Text;
            set => stepLabel.Text = value;
        }

        public bool IsChecked
        {
            get => isChecked;
            set
            {
                isChecked = value;
                checkImage.IsVisible = isChecked;
                stepLabel.IsVisible = !isChecked;
            }
        }
    }
}

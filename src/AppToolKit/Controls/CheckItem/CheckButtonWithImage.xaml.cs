using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.CheckItem
{
    /// <summary>
    /// Toggle chip with an icon and a text: a tap flips IsEnable and runs Command with the chip
    /// itself (the caller reads IsEnable and CommandParameter from it).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckButtonWithImage : ContentView
    {
        private bool isEnable;

        public CheckButtonWithImage()
        {
            InitializeComponent();
        }

        public string Text
        {
            get => buttonLabel.Text;
            set => buttonLabel.Text = value;
        }

        public ImageSource ImageSource
        {
            get => buttonImage.Source;
            set => buttonImage.Source = value;
        }

        public Command Command { get; set; }

        public object CommandParameter { get; set; }

        /// <summary>
        /// Selected state; setting it only changes the look and runs no command.
        /// </summary>
        public bool IsEnable
        {
            get => isEnable;
            set
            {
                isEnable = value;

                if (isEnable)
                    buttonFrame.SetDynamicResource(Frame.BorderColorProperty, "PrimaryColor");
                else
                    buttonFrame.BorderColor = Color.Transparent;

                buttonLabel.FontFamily = isEnable ? "Poppins_Bold" : "Poppins_Medium";
            }
        }

        private void Button_Tapped(object sender, EventArgs e)
        {
            IsEnable = !IsEnable;

            if (Command != null && Command.CanExecute(this))
                Command.Execute(this);
        }
    }
}

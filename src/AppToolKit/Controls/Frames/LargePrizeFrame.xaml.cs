/*
 * Passes plain string properties straight through to the labels and button of its layout, keeping
 * no state apart from the image string. Each getter reads back from its control, so a value
 * changed on the control itself shows up in the property.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Frames
{
    /// <summary>
    /// Wide reward card: icon, description, coins to win, progress text and an action button.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LargePrizeFrame : ContentView
    {
        public LargePrizeFrame()
        {
            InitializeComponent();
        }

        public string Coins
        {
            get => coinsLabel.Text;
            set => coinsLabel.Text = value;
        }

        public string Description
        {
            get => descriptionLabel.Text;
            set => descriptionLabel.Text = value;
        }

        public string FooterText
        {
            get => footerLabel.Text;
            set => footerLabel.Text = value;
        }

        public string ButtonText
        {
            get => actionButton.Text;
            set => actionButton.Text = value;
        }

        /// <summary>
        /// The string is kept because Image.Source holds an ImageSource, and the assignment below
        /// converts the string implicitly. The getter returns the string exactly as it was set.
        /// </summary>
        private string imageSource;

        public string ImageSource
        {
            get => imageSource;
            set
            {
                imageSource = value;
                prizeImage.Source = value;
            }
        }
    }
}

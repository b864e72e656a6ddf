/*
 * Passes plain properties straight through to the labels and image of its layout, keeping no state
 * apart from the image string. HasFooter works on the footer label's visibility independently of
 * FooterText, so text can be set while the footer is hidden.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Frames
{
    /// <summary>
    /// Small reward card: coins to win, an icon, a description and, with HasFooter, a progress
    /// footer (e.g. "4/10").
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrizeFrame : ContentView
    {
        public PrizeFrame()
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

        /// <summary>
        /// Reads and writes the footer label's IsVisible directly, so it reflects any other change
        /// to that label's visibility too.
        /// </summary>
        public bool HasFooter
        {
            get => footerLabel.IsVisible;
            set => footerLabel.IsVisible = value;
        }

        /// <summary>
        /// Kept as a string because Image.Source holds an ImageSource that the assignment converts
        /// implicitly. The getter returns the string as it was set.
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

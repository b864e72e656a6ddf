using Xamarin.Forms;
using Xamarin.Forms.Shapes;

namespace Bridario.MobileApp.Client.ClientApp.Views.AuthPages._1_Sign_In
{
    /// <summary>
    /// The rest of the sign-in page: the elements InitializeComponent (Sign_In_Page.xaml.cs) builds
    /// in code, and the constructors.
    /// </summary>
    public partial class Sign_In_Page
    {
        private ContentPage _page;
        private Grid container;
        private AppToolKit.Controls.BottomSheet bottomSheet;
        private Xamarin.Forms.PancakeView.PancakeView langContainer;
        private Label introLabel;
        private Label orLabel;
        private Label notNowLabel;
        private Line separationLine;
        private Grid thirdPartyLoginContainer;
        private Button fbButton;
        private Button googleButton;

        public Sign_In_Page()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Alternate mode, opened after a third-party sign-in found no account: the account details
        /// are already kept, so only the phone number is asked and the third-party and guest
        /// choices are hidden.
        /// </summary>
        public Sign_In_Page(bool isThirdPartySignUp) : this()
        {
            orLabel.IsVisible = !isThirdPartySignUp;
            separationLine.IsVisible = !isThirdPartySignUp;
            thirdPartyLoginContainer.IsVisible = !isThirdPartySignUp;
            notNowLabel.IsVisible = !isThirdPartySignUp;
        }
    }
}

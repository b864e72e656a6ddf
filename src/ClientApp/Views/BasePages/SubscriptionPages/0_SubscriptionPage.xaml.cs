/*
 * Xamarin.Forms page that records its latest instance in a static property, can also keep a
 * supplied command in a static, and resets the status bar colour whenever it appears.
 */
using Bridario.MobileApp.Client.AppToolKit.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Bridario.MobileApp.Client.AppToolKit.Utils.Dimensions;
using AppServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.SubscriptionPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubscriptionPage : ContentPage
    {
        #region Properties
        /// <summary>
        /// Because this is static, each newly constructed page overwrites it.
        /// </summary>
        public static ContentPage InstancePage { get; set; }
        public static Command AfterSuccessPaymentCommandRef { get; set; }
        #endregion
        #region Constructors
        public SubscriptionPage()
        {
            InitializeComponent();
            // This constructor leaves AfterSuccessPaymentCommandRef as it was, so any command from
            // an earlier instance stays.
            InstancePage = this;
        }
        public SubscriptionPage(Command afterSuccessPaymentCommand)
        {
            InitializeComponent();
            InstancePage = this;
            AfterSuccessPaymentCommandRef = afterSuccessPaymentCommand;
        }
        #endregion

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every appearance, so the colour is reapplied when the user navigates
            // back.
            AppServices.GlobalServices.SetStatusBarThemeColor("ThemeColor", true);
        }
    }
}

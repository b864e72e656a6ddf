/*
 * Subscription payment page that stores the given payment response in a static property, then
 * loads its compiled XAML layout.
 */
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.Subscription_ViewModels;
using Bridario.MobileApp.Client.Core.DTOs.SubscriptionDTO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.SubscriptionPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentSubsPage : ContentPage
    {
        /// <summary>
        /// Static, so every page instance shares one value, and each new page overwrites it.
        /// </summary>
        public static PaySubsResponse PaySubsRes { get; set; }
        public PaymentSubsPage(PaySubsResponse res)
        {
            // Set before InitializeComponent, so the response is already in place while the layout
            // loads.
            PaySubsRes = res;
            InitializeComponent();
        }
    }
}

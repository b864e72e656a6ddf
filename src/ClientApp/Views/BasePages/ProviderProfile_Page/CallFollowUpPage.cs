/*
 * Shows a follow-up page for a call with a provider, built from either a recent-call item or a
 * full profile response, and stores the call id in a static property shared by every instance.
 */
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.ClientApp.Models;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProviderProfile_ViewModels;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views;
using Bridario.MobileApp.Client.AppToolKit.Controls.Buttons;
using FFImageLoading.Svg.Forms;
namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProviderProfile_Page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CallFollowUpPage : ContentPage
    {

        CallFollowUp_ViewModel vm { get; set;}
        /// <summary>
        /// Static, so each new page overwrites it and it holds the id from the most recently built
        /// page.
        /// </summary>
        public static int CallId { get; set; }
        public CallFollowUpPage(ProviderRecentCalledItem provider, ServiceCategory category, int callId)
        {
            // Must run before providerView is used, because that view comes from the XAML.
            InitializeComponent();
            BindingContext = vm = new CallFollowUp_ViewModel();
            vm.Provider = provider;
            providerView.PreviewCalledProvider = provider;
            providerView.Category = category;
            CallId = callId;
        }

        public CallFollowUpPage(ProviderProfileResponse provider, ServiceCategory category,int callId)
        {
            InitializeComponent();
            BindingContext = vm = new CallFollowUp_ViewModel();
            // Wraps the profile response in the same item type the first constructor takes, so the
            // view model gets one type.
            vm.Provider = new ProviderRecentCalledItem(provider, category, callId, true);
            providerView.User = provider;
            providerView.Category = category;
            CallId = callId;
        }
    }
}

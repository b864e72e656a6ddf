using Bridario.MobileApp.Client.ClientApp.ViewModels.BasePages.SubscriptionPages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.SubscriptionPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubsCheckOutPage : ContentPage
    {
    }
}

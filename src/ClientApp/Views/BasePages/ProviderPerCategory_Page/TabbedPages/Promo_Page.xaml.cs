/*
 * Loads a compiled XAML content view and exposes its stack layout through a static property shared
 * by all instances.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls.Views;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.ClientApp.Services;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProviderPerCategoryViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProviderPerCategory_Page.TabbedPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Promo_Page : ContentView
    {
        public static StackLayout PromoStack { get; set; }
        public Promo_Page()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates promoStack; each new instance
            // overwrites the shared reference.
            PromoStack = promoStack;
        }
    }
}

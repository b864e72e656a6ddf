/*
 * Shows the service providers of one category. The constructor stores the category and builds the
 * XAML controls, then fills the header image and localized name. It binds a new
 * ProviderPerCategoryViewModel and runs the shared GetProvidersCommandRef with the category.
 * Appearing sets the status bar color and disappearing restores it.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProviderPerCategoryViewModels;
using Rg.Plugins.Popup.Extensions;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProviderPerCategory_Page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProviderPerCategoryPage : ContentPage
    {
        public ServiceCategory CurrentCat { get; set; }
        static int LastCatId { get; set; }

        public ProviderPerCategoryPage(ServiceCategory category)
        {
            CurrentCat = category;
            // Must run before InitPage, which writes to the XAML-generated catImage and
            // catNameLabel controls.
            InitializeComponent();
            InitPage(category);
        }
        async void InitPage(ServiceCategory category)
        {
            //init img
            this.catImage.Source = category.IconURI;
            //init cat name
            InitCatName(category);
            var vm = new ProviderPerCategoryViewModel();
            this.BindingContext = vm;
            //call command
            ProviderPerCategoryViewModel.GetProvidersCommandRef.Execute(category);
        }
        async void InitCatName(ServiceCategory category)
        {
            // Culture names are matched by substring, and "tn" is tested before "fr", so a culture
            // name containing "tn" shows Name_AR. A name matching neither falls back to Name.
            if (LanguageServices.Instance.CurrentThreadLangage.Name.Contains("tn"))
            {
                this.catNameLabel.Text = category.Name_AR;
            }
            else if (LanguageServices.Instance.CurrentThreadLangage.Name.Contains("fr"))
            {
                this.catNameLabel.Text = category.Name_FR;
            }
            else
            {
                this.catNameLabel.Text = category.Name;
            }
        }

        #region Overrides

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            GlobalServices.SetStatusBarThemeColor("ThemeColor", true);
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Restores the color set in OnAppearing, then pops the top popup from the navigation
            // stack. The empty catch discards any exception thrown by that call.
            GlobalServices.ReturnLastStatusBarColor();
            try
            {
                Navigation.PopPopupAsync();
            }
            catch
            {

            }
        }
        #endregion
    }
}

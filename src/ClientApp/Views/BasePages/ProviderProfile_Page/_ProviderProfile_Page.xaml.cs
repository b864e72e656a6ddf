/*
 * Xamarin.Forms page that shows a provider profile. The constructor builds the XAML and publishes
 * three layouts and the bottom sheet through static properties. It hands the optional category to
 * the view model and runs the view model's static profile command with the provider. A given
 * category also sets the job title in the current language. The status bar takes the theme color
 * while the page is shown and is restored when it leaves.
 */
#pragma warning disable CS0108
#pragma warning disable CS0114
#pragma warning disable RECS0108
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProviderProfile_ViewModels;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProviderProfile_Page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProviderProfile_Page : ContentPage
    {
        /// <summary>
        /// These static references are overwritten by each new page instance, so they always point
        /// at the most recently constructed page.
        /// </summary>
        public static StackLayout SkillsTagsContainerRef { get; set; } = null;
        public static StackLayout OtherServContainerRef { get; set; } = null;
        public static StackLayout PromoStackRef { get; set; } = null;

        public static Bridario.MobileApp.Client.AppToolKit.Controls.BottomSheet Sheet { get; set; } = null;

        public ProviderProfile_Page(ProviderProfileResponse provider, ServiceCategory category = null)
        {
            InitializeComponent();

            SkillsTagsContainerRef = skillsTagsContainer;
            OtherServContainerRef = otherServContainer;
            PromoStackRef = promoStack;
            if (category != null)
            {
                // InitJobTitle is async void and not awaited, so the label may be set after the
                // constructor returns when the language first has to be initialized.
                InitJobTitle(category);
            }
            ((ProviderProfile_ViewModel)BindingContext).CategoryRef = category;
            (ProviderProfile_ViewModel.SetProfileSettingCommandRef).Execute(provider);
            // Sheet is assigned after the command runs, so code reading Sheet during that command
            // sees the previous value.
            Sheet = bottomSheet;
        }


        private async void InitJobTitle(ServiceCategory category)
        {
            var curentThreadLangCode = LanguageServices.Instance.CurrentThreadLangage;
            if(curentThreadLangCode == null)
            {
                curentThreadLangCode = await LanguageServices.Instance.InitCurrentThreadLanguageAsync();
            }

            // The "tn" test runs first, so a name matching both "tn" and "fr" gets the Arabic
            // name; any other language falls back to Name.
            if (curentThreadLangCode.Name.Contains("tn"))
            {
                jobTitleLabel.Text = category.Name_AR;
            }
            else if (curentThreadLangCode.Name.Contains("fr"))
            {
                jobTitleLabel.Text = category.Name_FR;
            }
            else
            {
                jobTitleLabel.Text = category.Name;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            GlobalServices.SetStatusBarThemeColor("ThemeColor", true);
        }

        protected override void OnDisappearing()
        {
            // Restoring happens before the base call, undoing the color set in OnAppearing.
            GlobalServices.ReturnLastStatusBarColor();
            base.OnDisappearing();
        }
    }
}

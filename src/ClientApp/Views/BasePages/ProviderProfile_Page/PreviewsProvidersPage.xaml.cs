/*
 * Builds the provider preview page, exposes its XAML bottom sheet and stack through static
 * properties, then runs the view model's static init command.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProviderProfile_Page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreviewsProvidersPage : ContentPage
    {
        public static BottomSheet BottomSheet { get; set; }
        public static StackLayout Stack { get; set; }
        public PreviewsProvidersPage()
        {
            InitializeComponent();
            // Each new page instance overwrites these shared static references.
            BottomSheet = bottomSheet;
            Stack = stack;
            // Runs after both assignments, so the controls are already set if the command reads
            // them.
            ViewModels.BaseViewModels.ProviderProfile_ViewModels.PreviewsProviders_ViewModel.InitCommand.Execute(null);
        }
    }
}

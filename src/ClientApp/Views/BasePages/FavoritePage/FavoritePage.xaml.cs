/*
 * Code-behind for a Xamarin.Forms page: it loads the XAML, publishes a static command that
 * reinitializes the page's no-result view, and sets the status bar theme color whenever the page
 * appears.
 */
using Bridario.MobileApp.Client.AppToolKit.Services;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.FavoritePage_ViewModel;
using System;
using Bridario.MobileApp.Client.AppToolKit.Controls.Views;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.FavoritePage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FavoritePage : ContentPage
    {
        public static Command RefreshNoResultViewCommand { get; set; }

        #region --Setup--
        public FavoritePage()
        {
            InitializeComponent();

            // The property is static, so each new FavoritePage replaces the command, and running
            // it affects only the latest instance's view.
            RefreshNoResultViewCommand = new Command(() => 
            {
                // Any exception from InitName is swallowed, so running the command never throws to
                // its caller.
                try
                {
                    noResultView.InitName();
                }
                catch (Exception)
                {
                }
            });
        }
        #endregion

        #region --Overrided Methods--
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every appearance, so coming back to this page applies its status bar
            // color again.
            AppServices.GlobalServices.SetStatusBarThemeColor("ThemeColor", true);
        }
        #endregion


    }
}

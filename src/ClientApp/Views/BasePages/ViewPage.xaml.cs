/*
 * Wraps a given content view in a page, optionally putting a title text in titlePageLabel, and
 * reapplies the themed status bar colour each time the page appears.
 */
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewPage : ContentPage
    {
        public ViewPage(ContentView view)
        {
            InitializeComponent();
            this.Content = view;
        }

        public ViewPage(ContentView view,string titlePage)
        {
            InitializeComponent();
            this.Content = view;
            titlePageLabel.Text = titlePage;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // OnAppearing runs on every appearance, so the colour is restored after returning from
            // other pages.
            GlobalServices.SetStatusBarThemeColor("ThemeColor", true);
        }
    }
}

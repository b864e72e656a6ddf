/*
 * Opens a search page filled in with the given keyword and runs the category search on it right
 * away, and sets a themed status bar while the page is shown, undoing that when it leaves.
 */
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.Search_ViewModels;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.Search_Page.TabbedPages;
using Xamarin.Forms.Xaml;
namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.Search_Page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Search_Page
    {
        public Search_Page(string searchKeyword)
        {
            InitializeComponent();

            // This must come before InitSearching, which reads the keyword back from
            // searchBar.Text.
            searchBar.Text = searchKeyword;

            InitSearching();
        }

        void InitSearching()
        {
            // The search goes through a static command on the view model, so no view model
            // instance is needed here.
            SearchServiceCategory_ViewModel.SearchCategoryCommandRef.Execute(searchBar.Text);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            AppToolKit.Services.AppServices.GlobalServices.SetStatusBarThemeColor("ThemeColor", true);
        }

        protected override void OnDisappearing()
        {
            // Undoes the status bar change made in OnAppearing.
            AppToolKit.Services.AppServices.GlobalServices.ReturnLastStatusBarColor();

            base.OnDisappearing();
        }
    }
}

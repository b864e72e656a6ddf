/*
 * Code-behind for a Xamarin.Forms page that builds its XAML layout and exposes the page's
 * container layout through a static property.
 */
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.Search_ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;



namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.Search_Page.TabbedPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchServiceCategory_Page : ContentPage
    {

        /// <summary>
        /// Static, so it holds the container of the most recently constructed page and stays null
        /// until one is built.
        /// </summary>
        public static StackLayout CatContainerRef { get; set; }

        public SearchServiceCategory_Page()
        {
            InitializeComponent();

            // Must follow InitializeComponent, which assigns the XAML-named container field.
            CatContainerRef = container;
        }
    }
}

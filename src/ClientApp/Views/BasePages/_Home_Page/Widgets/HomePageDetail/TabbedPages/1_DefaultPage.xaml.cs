/*
 * Sets up the home page's default tab: after building its XAML, it publishes its named controls
 * and a banner-visibility command through static properties, runs the view model's init command,
 * and routes the search bar's keyboard action to the view model's search-page command. When the
 * view is attached directly to a Page, that page is stored statically too.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail.TabbedPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DefaultPage : ContentView
    {
        public static StackLayout CatStackRef { get; set; }
        public static AppToolKit.Controls.ScreenLoader ScreenLoaderRef { get; set; }
        public static Grid ContainerRef { get; set; }
        public static Grid PromoTitleContainerRef { get; set; }
        public static StackLayout PromoStackRef { get; set; }
        public bool IsProcessBusy { get; set; }
        public static Page PageRef { get; set; }
        public static AppToolKit.Controls.BottomSheet BottomSheetRef { get; set; }
        public static Command ChangeBannerVisibilityCommand { get; set; }


        public DefaultPage()
        {
            InitializeComponent();

            // These static references are shared across instances, so constructing another
            // DefaultPage replaces them with its own controls.
            CatStackRef = catStack;
            PromoTitleContainerRef = promoTitleContainer;
            PromoStackRef = promoStack;
            ScreenLoaderRef = loader;
            BottomSheetRef = bottomSheet;

            ClientApp.ViewModels.BaseViewModels._HomePageViewModels.Widgets_ViewModels.HomePageDetail_ViewModels.DefaultPage_ViewModel.InitCommand.Execute(null);

            searchBar.KeyBoardAction = new Command(() => GoToSearchPage());

            // Passing true shows the banners and false hides them.
            ChangeBannerVisibilityCommand = new Command<bool>((v) => banners.IsVisible = v);

            AnimateText();

            InitLoop();
        }

        private async void AnimateText()
        {

        }


        async void GoToSearchPage()
        {
            ClientApp.ViewModels.BaseViewModels._HomePageViewModels.Widgets_ViewModels.HomePageDetail_ViewModels.DefaultPage_ViewModel.GoToSearchPageCommandRef.Execute(null);
        }

        protected override void OnParentSet()
        {
            // PageRef changes only when the new parent is a Page; any other parent leaves the
            // previous value in place.
            if ((this.Parent is Page))
            {
                PageRef = (Page)this.Parent;
            }

            base.OnParentSet();
        }


    }
}

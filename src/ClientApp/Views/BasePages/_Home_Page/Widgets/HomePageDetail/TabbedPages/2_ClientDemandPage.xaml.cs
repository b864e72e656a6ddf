/*
 * Code-behind for the client demand tab: it publishes its demand stack through a static property
 * and asks the view model to load more items when the scroll view nears its bottom.
 */
namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail.TabbedPages
{
    using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
    using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels._HomePageViewModels.Widgets_ViewModels.HomePageDetail_ViewModels;
    using Xamarin.CommunityToolkit.Extensions;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;


    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClientDemandPage
    {
        /// <summary>
        /// Holds the demandStack of the most recently constructed page, replaced on each
        /// construction, so other code can reach it without a page reference.
        /// </summary>
        public static StackLayout DemandStack { get; set; }
        public ClientDemandPage()
        {
            InitializeComponent();

            DemandStack = demandStack;
        }
        void ProvideScrollView_Scrolled(System.Object sender, Xamarin.Forms.ScrolledEventArgs e)
        {
            var scrollview = sender as ScrollView;

            try
            {
                // Remaining distance below the viewport, e.g. 1000 - 600 - 380 = 20, fires at 30
                // or less, and can fire on every scroll event within that band.
                if (scrollview.ContentSize.Height - scrollview.Height - e.ScrollY <= 30)
                {
                    ClientDemand_ViewModel.ProviderMoreCommandRef.Execute(null);
                }
            }
            catch(System.Exception x)
            {
                // A null sender cast or null command ends up here and is tracked instead of
                // crashing the page.
                TrackServices.TrackException(x, "ClientDemandPage", "provierScrollView_Scrolled");
            }
        }
    }
}

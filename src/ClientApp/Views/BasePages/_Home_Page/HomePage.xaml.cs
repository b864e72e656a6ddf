/*
 * Code-behind for a flyout page whose constructor only loads its compiled XAML. It holds no state
 * and adds no properties or methods.
 */
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageFlyout;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.Behaviors;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page;


namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : FlyoutPage
    {
        #region instance of class
        public HomePage()
        {
            // Builds the elements declared in the matching XAML; anything named there is usable
            // only after this call.
            InitializeComponent();
        }
        #endregion

        #region properties
        #endregion

        #region methodes

        #endregion
    }
}

/*
 * Fills a tab control once an async user lookup finishes. It adds an announce tab only when the
 * user's type is not UserType.User, then adds promotions and orange promo tabs, and hides the
 * promotions header. Failures are logged through TrackServices, not thrown.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using System;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail.TabbedPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SouqBridarioTabPage : ContentView
    {
        public SouqBridarioTabPage()
        {
            InitializeComponent();
            // Init is async void, so the constructor returns before any tab exists.
            Init();
        }

        private async void Init()
        {
            try
            {
                var user = await UserServices.GetUserAsync(false);

                // Ordinary users get two tabs; other types get three, with announce first.
                if (user.Type != UserType.User)
                {
                    tabViewController.TabItems.Add(GetTabView(LanguageServices.Instance.Resources["Announce"], new ClientDemandPage()));
                }

                tabViewController.TabItems.Add(GetTabView(LanguageServices.Instance.Resources["Promotions"], new SouqBridarioPage()));
                tabViewController.TabItems.Add(GetTabView("Orange Promo", new OrangePromoPage()));

                //SouqBridario Page
                SouqBridarioPage.HideHeaderCommand.Execute(null);
            }
            catch (Exception ex)
            {
                // Tabs added before an exception stay in place; a null user would fail at the Type
                // check.
                TrackServices.TrackException(ex, nameof(SouqBridarioTabPage), nameof(Init));
            }
        }

        private TabViewItem GetTabView(String title, View contentView)
        {
            var tabViewItem = new TabViewItem
            {
                Content = contentView,
                Text = title,
                TextColor = Colors.DisableColor,
            };
            // A dynamic resource lets the selected color follow runtime changes to
            // "ActiveTextColor".
            tabViewItem.SetDynamicResource(TabViewItem.TextColorSelectedProperty, "ActiveTextColor");
            return tabViewItem;
        }
    }
}

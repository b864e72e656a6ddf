using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.AppToolKit.Controls.Buttons;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProviderPerCategoryViewModels;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail.TabbedPages;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ChildCategories_Page;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProviderPerCategory_Page;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProviderPerCategory_Page.TabbedPages;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.CanDo;
using Host.Forms;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace Bridario.MobileApp.Client.Tests.Jobs
{
    /// <summary>Browsing jobs (J5-J14, J31): categories, search, banners, a provider's profile and what a client does there.</summary>
    [Collection("app")]
    public class BrowseJobsTests : IDisposable
    {
        readonly AppSession session;

        public BrowseJobsTests(AppSession session) => this.session = session;

        /// <summary>Back to the home page with no popup, as the user leaves each job.</summary>
        public void Dispose() => session.Run(async () =>
        {
            while (PopupNavigation.Instance.PopupStack.Count > 0)
                await PopupNavigation.Instance.PopAsync(false);
            var nav = Application.Current.MainPage.Navigation;
            while (nav.NavigationStack.Count > 1 && !(nav.NavigationStack.Last() is HomePage))
                await nav.PopAsync(false);
        }).Wait();

        /// <summary>A provider of Plumbing (child category 2): signed up, then its services set as the sign-up's category step does.</summary>
        User SignUpProvider(string firstName = "Sami") => session.Run(async () =>
        {
            var user = await session.SignUpAsync(UserType.Provider, firstName);
            Assert.True(await UserServices.PutCanDoAsync(new PutCanDoRequest { UserId = user.Id, NewCanDoCatIds = new List<int> { 2 }, UserType = UserType.Provider }));
            return user;
        }).Result;

        /// <summary>A client, signed in as the sign-up pages leave it.</summary>
        User SignUpClient() => session.Run(async () =>
        {
            var user = await session.SignUpAsync(UserType.User, "Hela");
            AppConfigCurrentUser.IsTempAccount = false;
            return user;
        }).Result;

        static IEnumerable<Element> All(Element root) =>
            new[] { root }.Concat(((IElementController)root).LogicalChildren.SelectMany(All));

        static void Tap(View view)
        {
            foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>())
                tap.SendTapped(view);
        }

        static CategoryButton Tile(Element container, string name) =>
            All(container).OfType<CategoryButton>().FirstOrDefault(b => b.FindByName<Label>("catNameLabel").Text == name);

        [Fact]
        public void CategoryTileLeadsThroughItsChildCategoriesToTheProvidersOfTheChosenOne()
        {
            var provider = SignUpProvider();
            SignUpClient();

            Assert.True(FormsPlatform.WaitFor(() => Tile(DefaultPage.CatStackRef, "Home repairs") != null));
            FormsPlatform.Invoke(() => Tap(Tile(DefaultPage.CatStackRef, "Home repairs")));
            var children = FormsPlatform.WaitForPage<ChildCategoriesPage>();
            Assert.NotNull(children);
            Assert.True(FormsPlatform.WaitFor(() => Tile(children, "Plumbing") != null && Tile(children, "Electricity") != null));

            FormsPlatform.Invoke(() => Tap(Tile(children, "Plumbing")));
            var providers = FormsPlatform.WaitForPage<ProviderPerCategoryPage>();
            Assert.NotNull(providers);
            IndependentProviderViewModel list = null;
            Assert.True(FormsPlatform.WaitFor(() =>
                (list = All(providers).OfType<IndependentProvider_Page>().First().BindingContext as IndependentProviderViewModel)?.ProviderList?
                    .Any(p => p.Id == provider.Id) == true), "the provider is not listed");
        }
    }
}

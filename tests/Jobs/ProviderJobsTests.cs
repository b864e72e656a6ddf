using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels.ProfileMenuViewModels;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.ProfileMenuViews;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Host.Forms;
using Xamarin.Forms;
using Xunit;

namespace Bridario.MobileApp.Client.Tests.Jobs
{

    /// <summary>The provider's jobs (J24-J30): becoming a provider, services, profile, promos, identity, wallet, subscription.</summary>
    [Collection("app")]
    public class ProviderJobsTests
    {
        readonly AppSession session;

        public ProviderJobsTests(AppSession session)
        {
            this.session = session;
            Toasts.Clear();
        }

        Server.User ServerUser(Guid id)
        {
            lock (session.State.Sync) return session.State.FindUser(id);
        }

        /// <summary>Opens "Edit profile" from the profile menu and waits until the form holds the user.</summary>
        static EditeProfileViewModel OpenEditProfile(Guid userId)
        {
            FormsPlatform.Invoke(() => Application.Current.MainPage.Navigation.PushAsync(new ProfileMenuPage("EditeProfile")));
            var vm = FormsPlatform.Invoke(() => (EditeProfileViewModel)EditeProfileView.ProfilePictureImg.BindingContext);
            Assert.True(FormsPlatform.WaitFor(() => vm.Id == userId && vm.SkillsKeyWords != null), "the edit form never got the user");
            Assert.False(Toasts.Shown("sorry_something_wrong_refresh"));
            return vm;
        }

        // J26: a provider completes the profile to 70 % and saves: the server holds it, the page closes.
        [Fact]
        public async Task ProviderSavesACompletedProfile()
        {
            var user = await session.SignUpAsync(UserType.Provider);
            var vm = OpenEditProfile(user.Id);
            var page = FormsPlatform.TopPage;
            FormsPlatform.Invoke(() =>
            {
                vm.FirstName = "Nour";
                vm.SkillsDescription = "Plumbing and heating";
                vm.Certafication = "CAP plumber";
                vm.SetYearsExperienceCommand.Execute("3-5");
                vm.ValidateCommand.Execute(null);
            });
            Assert.True(Toasts.WaitFor("Update_saved_successfully"));
            var saved = ServerUser(user.Id);
            Assert.Equal(("Nour", "Plumbing and heating", "CAP plumber", Server.UserYearExperience.ThreeToFiveYear),
                (saved.FirstName, saved.SkillsDescription, saved.Certafication, saved.YearExperience));
            Assert.True(saved.Statistics.ProfileCompletedPerPercent >= 0.7);
            Assert.NotSame(page, FormsPlatform.TopPage);
        }

        // J26 rules: names are required; the 70 % rule holds for providers only.
        [Theory]
        [InlineData(UserType.Provider, "Nour", "you_must_complete_profile_at_least")]
        [InlineData(UserType.Provider, " ", "You_Must_Enter_First_Last_Name")]
        [InlineData(UserType.User, "Nour", "Update_saved_successfully")]
        public async Task SavingAProfileFollowsTheNameAndCompletionRules(UserType type, string firstName, string toast)
        {
            var user = await session.SignUpAsync(type);
            var vm = OpenEditProfile(user.Id);
            FormsPlatform.Invoke(() =>
            {
                vm.FirstName = firstName;
                vm.ValidateCommand.Execute(null);
            });
            Assert.True(Toasts.WaitFor(toast));
            Assert.Equal(toast == "Update_saved_successfully" ? firstName : "Amel", ServerUser(user.Id).FirstName);
            if (FormsPlatform.TopPage is ProfileMenuPage)
                await session.Run(() => Application.Current.MainPage.Navigation.PopAsync());
        }
    }
}

/*
 * Exercises what the app does on its own against the in-memory server state held by the shared
 * AppSession: scheduled background jobs, the delayed start work run by
 * GlobalServices.InitDependencies, banner statistics sent on sleep, push topic subscriptions and
 * the review prompt. Each test seeds the device cache through Cache, reads it back through Cached,
 * and reads server state only under its Sync lock through Server. RunJobs swaps the scheduler's
 * wait for one that records every job and lets chosen jobs through once, then restores the real
 * wait. The update and review tests save the cached launch count and last prompt and put them back
 * in finally blocks.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.AppToolKit.Controls.Popups;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.Jobs;
using Bridario.MobileApp.Client.ClientApp.Jobs.ClientJobs;
using Bridario.MobileApp.Client.ClientApp.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.ServiceCategoryDTOs;
using Bridario.MobileApp.Client.Core.Models;
using Bridario.MobileApp.Client.Infrastructure.Cache;
using Bridario.MobileApp.Client.Infrastructure.Cache.Services;
using Host.Forms;
using Matcha.BackgroundService;
using Plugin.FirebasePushNotification;
using Xamarin.Forms;
using Xunit;
using CategoryTaps = Bridario.MobileApp.Client.AppToolKit.Services.DataServices.ServiceCategoryServices;

namespace Bridario.MobileApp.Client.Tests.Jobs
{
    /// <summary>What the app does without the user: lifecycle, delayed start work, background jobs, push, tracking, usage statistics.</summary>
    [Collection("app")]
    public class BackgroundJobsTests : IDisposable
    {
        /// <summary>
        /// The fixture shared by the "app" collection; xUnit does not run tests of one collection
        /// in parallel, so each test may change its state in turn.
        /// </summary>
        readonly AppSession session;

        public BackgroundJobsTests(AppSession session) => this.session = session;

        /// <summary>
        /// Returns to the home page after every test, whatever page the test left open, so the next
        /// one starts from the same screen.
        /// </summary>
        public void Dispose() => session.BackToHome();

        User SignUp() => session.SignUpAsync(UserType.User).Result;

        T Server<T>(Func<Server.ServerState, T> read)
        {
            // Taken under the same Sync lock the tests hold when they write server state, so a
            // read never sees a half-made change.
            lock (session.State.Sync) return read(session.State);
        }

        /// <summary>Waits (off the main thread, so the condition may run app code there) until <paramref name="condition"/> holds.</summary>
        static bool Until(Func<bool> condition, double seconds = 30)
        {
            // Polls every 100 ms; with the default 30 s that is about 300 checks before it gives
            // up and returns false.
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.UtcNow > end) return false;
                System.Threading.Thread.Sleep(100);
            }
            return true;
        }

        /// <summary>
        /// Reads a cache table on the app's side through session.Run and blocks for the result.
        /// </summary>
        T Cached<T>(DataTableName table) => session.Run(() => CacheServices<T>.GetDataAsync(table)).Result;

        /// <summary>
        /// A null value removes the table instead of storing null, so Cache(null, t) followed by
        /// polling Cached&lt;object&gt;(t) lets a test see when a job writes the table again.
        /// </summary>
        void Cache(object value, DataTableName table) => session.Run(() => value == null
            ? CacheServices<object>.RemoveDataAsync(table) : CacheServices<object>.PostDataAsync(value, table)).Wait();

        /// <summary>Starts the app's background jobs as OnStart does two minutes after the start, the
        /// scheduler letting one interval pass at once for each job <paramref name="runs"/> picks (others wait
        /// on); returns the interval each job was scheduled with. <paramref name="check"/> runs before the
        /// scheduler's real wait comes back.</summary>
        static IDictionary<string, TimeSpan> RunJobs(Func<IPeriodicTask, bool> runs, Action check)
        {
            // Job type name to the interval it asked for; concurrent, since the jobs may schedule
            // from several threads.
            var scheduled = new ConcurrentDictionary<string, TimeSpan>();
            // A task nothing ever completes: a job handed it stays parked instead of running.
            var never = new TaskCompletionSource<bool>().Task;
            // Kept so the finally block can restore the scheduler's real wait even when an
            // assertion fails.
            var real = BackgroundAggregatorService.WaitInterval;
            // Only the first wait of each job can be let through: TryAdd fails for a name already
            // recorded, so the && short-circuits to never. With runs = t => t is RenewTokenJob,
            // that job's first wait completes and it runs once; its next wait and every other
            // job's wait never complete.
            BackgroundAggregatorService.WaitInterval = t => scheduled.TryAdd(t.GetType().Name, t.Interval) && runs(t) ? Task.CompletedTask : never;
            try
            {
                Task.Run(JobAggregatorService.Init).Wait();
                // Nine job types are expected, the same nine whose intervals the first test
                // checks.
                Assert.True(FormsPlatform.WaitFor(() => scheduled.Count == 9), "not every job was scheduled");
                // check runs while the substitute wait is still in place, so only the jobs let
                // through can have acted.
                check();
            }
            finally { BackgroundAggregatorService.WaitInterval = real; }
            return scheduled;
        }

        [Fact]
        public void EachBackgroundJobRunsOnceItsIntervalHasPassedAndRefreshesWhatItKeeps()
        {
            var user = SignUp();
            // Renamed on the server only, so the new name reaching AppConfigCurrentUser proves the
            // user job fetched it.
            lock (session.State.Sync) session.State.FindUser(user.Id).FirstName = "Renamed";
            var kept = new[] { DataTableName.AppUpdate, DataTableName.BannersHomePage, DataTableName.PromoTrend, DataTableName.CalledRecently, DataTableName.AppDocList };
            // Each kept table is emptied first, so a non-null read later means a job wrote it.
            foreach (var table in kept) Cache(null, table);

            var scheduled = RunJobs(t => true, () =>
            {
                Assert.True(FormsPlatform.WaitFor(() => AppConfigCurrentUser.CurrentUser.FirstName == "Renamed"), "the user was not refreshed");
                foreach (var table in kept)
                    Assert.True(Until(() => Cached<object>(table) != null), table + " was not refreshed");
            });
            // Every job but two uses one day: the user info job six hours and the app docs job
            // seven days.
            var day = TimeSpan.FromDays(1);
            Assert.Equal(new Dictionary<string, TimeSpan>
            {
                ["BannersJobs"] = day, ["GenerateSettingsJob"] = day, ["PromoJob"] = day, ["CalledRecentlyJob"] = day, ["RenewTokenJob"] = day,
                ["UpdateUserInfoJob"] = TimeSpan.FromHours(6), ["PostCategoryDailyClicksJob"] = day, ["ServiceCategoryUpdateInfoJob"] = day,
                ["AppDocsUpdateInfoJob"] = TimeSpan.FromDays(7),
            }, scheduled.OrderBy(p => p.Key).ToDictionary(p => p.Key, p => p.Value));
        }

        [Theory]
        [InlineData(3, true)]
        [InlineData(10, false)]
        public void TheTokenJobRenewsOnlyATokenThatExpiresWithinFiveDays(int daysLeft, bool renewed)
        {
            var user = SignUp();
            var token = Cached<TokenProperties>(DataTableName.Token);
            // daysLeft 3 falls within five days and the token must change; 10 does not and it must
            // stay.
            token.ExpirationDate = DateTime.Today.AddDays(daysLeft);
            Cache(token, DataTableName.Token);
            RunJobs(t => t is RenewTokenJob, () =>
            {
                // With no renewal to wait for, a short pause gives the job time to act before the
                // asserts.
                if (renewed)
                    Assert.True(Until(() => Cached<TokenProperties>(DataTableName.Token).Token != token.Token), "the token was not renewed");
                else
                    System.Threading.Thread.Sleep(1500);
            });
            var now = Cached<TokenProperties>(DataTableName.Token);
            Assert.Equal(renewed, now.Token != token.Token);
            // A renewed token's old value is gone from the server; an unrenewed one is still
            // there.
            Assert.Equal(!renewed, Server(s => s.Tokens.ContainsKey(token.Token)));
            // Either way the cached token must be one the server knows, tied to the signed-up
            // user.
            Assert.True(Server(s => s.Tokens.TryGetValue(now.Token, out var t) && t.UserId == user.Id));
        }

        [Fact]
        public void CategoryTapsAreCountedPerDayOnTheDeviceAndTheDailyJobUploadsThem()
        {
            // Any child category (one with a parent) serves; its server count for today is taken
            // first, as earlier tests may have uploaded taps for it.
            var category = Server(s => s.Seed.Categories.First(c => c.ParentId != null)).Id;
            var before = Server(s => s.CategoryClicks.GetValueOrDefault((category, DateTime.UtcNow.Date)));
            // Today's device-side count for the category, 0 when the table is empty or missing.
            int Counted() => Cached<List<PostCategoryDailyClicksItemResponse>>(DataTableName.ServiceCategoryDailyClicks)?
                .Where(c => c.CategoryId == category && c.Date.Date == DateTime.UtcNow.Date).Sum(c => c.TotalClicksPerDay) ?? 0;
            var counted = Counted();
            for (int i = 0; i < 2; i++)
            {
                FormsPlatform.Invoke(() => CategoryTaps.NavigateByCategoryAsync(category));
                Assert.True(Until(() => Counted() == counted + 1), "the tap was not counted");
                counted++;
                // Back to home between taps, so the second tap starts from the same page; after
                // the loop counted is the starting count plus 2.
                Dispose();
            }

            // The server count must rise by everything kept on the device: before 4 with one tap
            // already kept and two new ones makes counted 3 and the server 7.
            RunJobs(t => t is PostCategoryDailyClicksJob, () =>
                Assert.True(Until(() => Server(s => s.CategoryClicks.GetValueOrDefault((category, DateTime.UtcNow.Date))) == before + counted), "not uploaded"));
            Assert.True(Until(() => Counted() == 0), "the uploaded taps are still kept");
        }

        [Fact]
        public void SleepUploadsTheBannerStatisticsAndKeepsThemWhileTheServerCannotBeReached()
        {
            var banner = session.Run(() => BannersServices.GetAllHomePageBannersAsync(true)).Result.First();
            int Clicks() => Server(s => s.Seed.Banners.Single(b => b.Id == banner.Id).TotalClicked);
            var clicks = Clicks();
            // One click stored for the banner on the device only; the server total is still
            // clicks.
            session.Run(() => BannersServices.StoreBannerStatisticsAsync(banner, 0, 0, 1, 0)).Wait();
            var top = FormsPlatform.TopPage;
            // Toasts shown before this mark are not checked.
            var mark = Toasts.Count;
            session.WhileUnreachable(() =>
            {
                // Going to sleep while the server cannot be reached must show the no-internet
                // toast.
                FormsPlatform.Invoke(() => Application.Current.SendSleep());
                Assert.True(Toasts.ShownSince(mark, "please_open_ur_internet"));
            });
            // The failed upload leaves the statistics cached and the server total unchanged.
            Assert.NotNull(Cached<object>(DataTableName.BannersStatistics));
            Assert.Equal(clicks, Clicks());

            // Resume then sleep again, now with the server reachable, so the kept click is sent.
            FormsPlatform.Invoke(() => { Application.Current.SendResume(); Application.Current.SendSleep(); });
            Assert.True(FormsPlatform.WaitFor(() => Clicks() == clicks + 1), "the click did not reach the server");
            Assert.True(Until(() => Cached<object>(DataTableName.BannersStatistics) == null), "the sent statistics are still kept");
            FormsPlatform.Invoke(() => Application.Current.SendResume());
            // The sleep and resume cycles leave the same page on top.
            Assert.Same(top, FormsPlatform.TopPage);
        }

        static HashSet<string> PushTopics()
        {
            var push = CrossFirebasePushNotification.Current;
            // The plugin's private topics set is read by reflection; it is copied under its own
            // lock so the test does not enumerate it while another thread changes it.
            var topics = (HashSet<string>)push.GetType().GetField("topics", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(push);
            lock (topics) return new HashSet<string>(topics);
        }

        [Fact]
        public void TheDelayedStartWorkSubscribesTheSignedInUsersPushTopics()
        {
            var user = SignUp();
            FormsPlatform.Invoke(() => GlobalServices.InitDependencies());
            // A superset check, since the user may hold other topics too; the per-user topic
            // carries the user's id.
            Assert.True(FormsPlatform.WaitFor(() => PushTopics().IsSupersetOf(new[] { "AllInstalled", "AllUsers", "userId_" + user.Id })), "not subscribed");
        }

        [Fact]
        public void TheDelayedStartWorkShowsAForcedNewerVersionAndAsksForAReviewOnTheSixthStart()
        {
            Server.AppUpdate android = Server(s => s.Seed.Settings.AppUpdates.Single(u => u.UpdateOS == global::Server.UpdateOsType.Android));
            // Both saved so the finally block can put them back for later tests.
            var launches = Cached<int?>(DataTableName.AppLaunches);
            var reviewed = Cached<object>(DataTableName.LastAppReviewPrompt);
            try
            {
                // The seeded Android update made newer and forced, changed under the lock.
                lock (session.State.Sync) { android.Version = "9.0.0"; android.IsForced = true; }
                // The app's cached update info refreshed from the changed seed, so the start work
                // sees the forced version.
                session.Run(GeneralSettingsServices.GetAppUpdateAsync).Wait();
                // Five starts kept, making this start the sixth.
                Cache(5, DataTableName.AppLaunches);
                Cache(null, DataTableName.LastAppReviewPrompt);
                FormsPlatform.Invoke(() => GlobalServices.InitDependencies());
                Assert.True(FormsPlatform.WaitFor(() => FormsPlatform.TopPage is PopupView), "no update popup");
                Assert.True(Until(() => Cached<object>(DataTableName.LastAppReviewPrompt) != null), "no review asked");
            }
            finally
            {
                // Seed and cached update info put back for later tests.
                lock (session.State.Sync) { android.Version = "1.0.0"; android.IsForced = false; }
                session.Run(GeneralSettingsServices.GetAppUpdateAsync).Wait();
                Cache(launches, DataTableName.AppLaunches);
                Cache(reviewed, DataTableName.LastAppReviewPrompt);
            }
        }

        [Theory]
        [InlineData(3, null, false)]
        [InlineData(5, 31, true)]
        [InlineData(5, 10, false)]
        public void TheReviewIsAskedAfterFiveStartsAndThenOnlyOnceAMonth(int launches, int? daysSinceLastAsked, bool asked)
        {
            var savedLaunches = Cached<int?>(DataTableName.AppLaunches);
            var saved = Cached<object>(DataTableName.LastAppReviewPrompt);
            try
            {
                Cache(launches, DataTableName.AppLaunches);
                // The last prompt is set that many days ago, or removed when null. Cases: 3 starts
                // never asks; 5 starts with the last prompt 31 days ago asks; 5 starts with it 10
                // days ago does not.
                var last = daysSinceLastAsked == null ? (DateTime?)null : DateTime.Now.AddDays(-daysSinceLastAsked.Value);
                Cache(last, DataTableName.LastAppReviewPrompt);
                FormsPlatform.Invoke(() => GlobalServices.InitDependencies());
                // Under five starts the start itself must be counted, 3 becoming 4.
                if (launches < 5)
                    Assert.True(Until(() => Cached<int?>(DataTableName.AppLaunches) == launches + 1), "the start was not counted");
                // Only a prompt date from the last minute counts, so an old date put there by the
                // test is not taken for a new prompt; waits 10 s when a prompt is expected and 2 s
                // otherwise.
                var askedAt = Until(() => Cached<DateTime?>(DataTableName.LastAppReviewPrompt) is DateTime d && d > DateTime.Now.AddMinutes(-1), asked ? 10 : 2);
                Assert.Equal(asked, askedAt);
            }
            finally
            {
                Cache(savedLaunches, DataTableName.AppLaunches);
                Cache(saved, DataTableName.LastAppReviewPrompt);
            }
        }
    }
}

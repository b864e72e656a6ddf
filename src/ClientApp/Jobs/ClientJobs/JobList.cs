/*
 * Six periodic background tasks, one class each, that refresh cached data or post local data
 * through the client services. Each constructor turns its number into Interval, in days for all
 * but UpdateUserInfoJob, which takes hours. CalledRecentlyJob awaits its work inside StartJob. The
 * others start a private async void helper without awaiting it and return false straight away, so
 * the helper's own try block is what catches and tracks failures.
 */
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.Models;
using Bridario.MobileApp.Client.Infrastructure.Cache;
using Bridario.MobileApp.Client.Infrastructure.Cache.Services;
using Matcha.BackgroundService;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.ServiceCategoryDTOs;

namespace Bridario.MobileApp.Client.ClientApp.Jobs.ClientJobs
{
    public class CalledRecentlyJob : IPeriodicTask
    {
        public CalledRecentlyJob(int days)
        {
            Interval = TimeSpan.FromDays(days);
        }
        public TimeSpan Interval { get; set; }
        public async Task<bool> StartJob()
        {
            try
            {
                TrackServices.TrackEvent("Getting recent called is starting", nameof(CalledRecentlyJob), nameof(StartJob));
                // The call is awaited inside the try block, so a failure is tracked and false is
                // still returned once the call ends.
                await UserServices.GetRecentCalledAsync(true);
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(CalledRecentlyJob), nameof(StartJob));
            }

            return false;
        }
    }

    public class PostCategoryDailyClicksJob : IPeriodicTask
    {
        public PostCategoryDailyClicksJob(int days)
        {
            Interval = TimeSpan.FromDays(days);
        }
        public TimeSpan Interval { get; set; }
        public async Task<bool> StartJob()
        {
            // This call is not awaited, so StartJob returns false before the cached clicks are
            // read or posted.
            PostCategoryDailyClicks();
            return false;
        }

        private async void PostCategoryDailyClicks()
        {

            try
            {
                var items = await CacheServices<List<PostCategoryDailyClicksItemResponse>>.GetDataAsync(DataTableName.ServiceCategoryDailyClicks);
                // A null or empty cache means there is nothing to post and no event is tracked.
                // The success event is tracked only when PostCategoryDailyClickAsync returns true;
                // a false result is silent.
                if (items != null && items.Count > 0)
                {
                    TrackServices.TrackEvent("posting category daily clicks in background is starting...", nameof(PostCategoryDailyClicksJob), nameof(StartJob));
                    if (await ServiceCategoryServices.PostCategoryDailyClickAsync(items))
                    {
                        TrackServices.TrackEvent("posting category daily clicks in background is ended successfully.", nameof(PostCategoryDailyClicksJob), nameof(StartJob));
                    }
                }
            }
            catch (Exception ex)
            {
                // This covers both the cache read and the post, so a failure in either is tracked
                // the same way.
                TrackServices.TrackException(ex, nameof(PostCategoryDailyClicksJob), nameof(StartJob));
            }

        }
    }

    public class PromoJob : IPeriodicTask
    {
        public PromoJob(int days)
        {
            Interval = TimeSpan.FromDays(days);
        }
        public TimeSpan Interval { get; set; }
        public async Task<bool> StartJob()
        {
            InitTrendPromo();
            return false;
        }

        private async void InitTrendPromo()
        {
            try
            {
                TrackServices.TrackEvent("Getting trend promos is starting", nameof(PromoJob), nameof(StartJob));
                await PromoServices.GetTrendPromosAsync(true);
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(PromoJob), nameof(StartJob));
            }
        }
    }

    public class RenewTokenJob : IPeriodicTask
    {
        public RenewTokenJob(int days)
        {
            Interval = TimeSpan.FromDays(days);
        }
        public TimeSpan Interval { get; set; }
        public async Task<bool> StartJob()
        {
            RenewToken();
            return false;
        }

        private async void RenewToken()
        {
            try
            {
                var user = await UserServices.GetUserAsync(false);
                // Renewal is attempted only for a fetched user with a non-empty id.
                if (user != null && user.Id != Guid.Empty)
                {
                    var token = await CacheServices<TokenProperties>.GetDataAsync(DataTableName.Token);
                    // The comparison is against midnight today, so the time of day counts. A token
                    // expiring 5.5 days after midnight gives 5.5 and is kept, while one expiring
                    // in 3 days gives 3 and is renewed. An already expired token gives a negative
                    // value and is renewed too.
                    if ((token.ExpirationDate - DateTime.Today).TotalDays <= 5)
                    {
                        TrackServices.TrackEvent("Requesting new token is starting", nameof(RenewTokenJob), nameof(StartJob));
                        // The event is tracked before AuthServices.RenewTokenAsync runs; the
                        // outcome of the renewal is neither checked nor logged here.
                        await AuthServices.RenewTokenAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(RenewTokenJob), nameof(StartJob));
            }

        }
    }

    public class ServiceCategoryUpdateInfoJob : IPeriodicTask
    {
        public ServiceCategoryUpdateInfoJob(int days)
        {
            Interval = TimeSpan.FromDays(days);
        }
        public TimeSpan Interval { get; set; }
        public async Task<bool> StartJob()
        {
            // This follows the same pattern as PromoJob: fire the helper, return false, and let
            // the helper track any exception.
            ServiceCategoryUpdateInfo();
            return false;
        }

        private async void ServiceCategoryUpdateInfo()
        {
            try
            {
                TrackServices.TrackEvent("Updating service categories background is starting...", nameof(ServiceCategoryUpdateInfoJob), nameof(StartJob));
                await ServiceCategoryServices.GetServiceCategoriesAsync(true);
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(ServiceCategoryUpdateInfoJob), nameof(StartJob));
            }
        }
    }

    public class UpdateUserInfoJob : IPeriodicTask
    {
        /// <summary>
        /// This job alone takes hours, so the 6 passed by JobAggregatorService means six hours, not
        /// days.
        /// </summary>
        public UpdateUserInfoJob(int hours)
        {
            Interval = TimeSpan.FromHours(hours);
        }
        public TimeSpan Interval { get; set; }
        public async Task<bool> StartJob()
        {
            UpdateUserInfo();
            return false;
        }

        private async void UpdateUserInfo()
        {
            try
            {
                TrackServices.TrackEvent("Updating user info is starting", nameof(UpdateUserInfoJob), nameof(StartJob));
                // The returned user is discarded here.
                await UserServices.GetUserAsync(true);
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(UpdateUserInfoJob), nameof(StartJob));
            }

        }
    }
}

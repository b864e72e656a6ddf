/*
 * A periodic task, with its interval in days, that first sends banner statistics through
 * BannersServices.IncrementAsync and then fetches the home page banners, tracking an event before
 * each step.
 */
using Bridario.MobileApp.Client.ClientApp.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Matcha.BackgroundService;
using System;
using System.Threading.Tasks;

namespace Bridario.MobileApp.Client.ClientApp.Jobs.AppJobs
{
    public class BannersJobs : IPeriodicTask
    {
        public TimeSpan Interval { get; set; }

        public BannersJobs(int days)
        {
            Interval = TimeSpan.FromDays(days);
        }

        public async Task<bool> StartJob()
        {
            // There is no try block here, so an exception from either call ends StartJob, and if
            // the first call throws the second is skipped.
            TrackServices.TrackEvent("Increment Banner Statistics is starting", nameof(BannersJobs), nameof(StartJob));
            await BannersServices.IncrementAsync();
            TrackServices.TrackEvent("Getting all home page banners is starting", nameof(BannersJobs), nameof(StartJob));
            await BannersServices.GetAllHomePageBannersAsync(true);
            return false;
        }
    }
}

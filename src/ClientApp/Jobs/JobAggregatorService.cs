/*
 * Registers every background job with Matcha's BackgroundAggregatorService and then starts the
 * service. The intervals set here are six hours for UpdateUserInfoJob, seven days for
 * AppDocsUpdateInfoJob and one day for the rest.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Jobs.AppJobs;
using Bridario.MobileApp.Client.ClientApp.Jobs.ClientJobs;
using Matcha.BackgroundService;
using System;

namespace Bridario.MobileApp.Client.ClientApp.Jobs
{
    public static class JobAggregatorService
    {
        public static void Init()
        {
            try
            {
                TrackServices.TrackEvent("Init Job Aggregator is starting", nameof(JobAggregatorService), nameof(Init));
                //app jobs
                BackgroundAggregatorService.Add(() => new BannersJobs(1));
                BackgroundAggregatorService.Add(() => new GenerateSettingsJob(1));
                //client jobs
                BackgroundAggregatorService.Add(() => new PromoJob(1));
                BackgroundAggregatorService.Add(() => new CalledRecentlyJob(1));
                BackgroundAggregatorService.Add(() => new RenewTokenJob(1));
                BackgroundAggregatorService.Add(() => new UpdateUserInfoJob(6));
                BackgroundAggregatorService.Add(() => new PostCategoryDailyClicksJob(1));
                BackgroundAggregatorService.Add(() => new ServiceCategoryUpdateInfoJob(1));
                BackgroundAggregatorService.Add(() => new AppDocsUpdateInfoJob(7));

                TrackServices.TrackEvent("Background jobs is starting", nameof(JobAggregatorService), nameof(Init));
                BackgroundAggregatorService.StartBackgroundService();
            }
            catch (Exception ex)
            {
                // An exception in any Add skips the remaining registrations and the start call. It
                // is tracked and not rethrown.
                TrackServices.TrackException(ex, nameof(JobAggregatorService), nameof(Init));
            }


        }
    }

}

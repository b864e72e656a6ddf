/*
 * A periodic task, with its interval given in days, that refreshes app documents through
 * AppDocsServices.InitDocs and tracks both the start and any failure.
 */
using Bridario.MobileApp.Client.ClientApp.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Matcha.BackgroundService;
using System;
using System.Threading.Tasks;

namespace Bridario.MobileApp.Client.ClientApp.Jobs.AppJobs
{
    public class AppDocsUpdateInfoJob : IPeriodicTask
    {
        public AppDocsUpdateInfoJob(int days)
        {
            Interval = TimeSpan.FromDays(days);
        }
        public TimeSpan Interval { get; set; }
        public async Task<bool> StartJob()
        {
            // The helper is not awaited, so StartJob returns false at once while the refresh keeps
            // running. The helper's exceptions are caught and tracked inside it and never reach
            // the caller.
            AppDocsUpdateInfo();
            return false;
        }

        private async void AppDocsUpdateInfo()
        {
            try
            {
                TrackServices.TrackEvent("Getting app docuemnts is starting...", nameof(AppDocsUpdateInfoJob), nameof(StartJob));
                await AppDocsServices.InitDocs();
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(AppDocsUpdateInfoJob), nameof(StartJob));
            }
        }
    }
}

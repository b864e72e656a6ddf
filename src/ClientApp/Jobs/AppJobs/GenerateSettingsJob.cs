/*
 * A periodic task, with its interval in days, that requests app update information from
 * GeneralSettingsServices.
 */
using Bridario.MobileApp.Client.ClientApp.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Matcha.BackgroundService;
using System;
using System.Threading.Tasks;

namespace Bridario.MobileApp.Client.ClientApp.Jobs.AppJobs
{
    public class GenerateSettingsJob : IPeriodicTask
    {
        public GenerateSettingsJob(int days)
        {
            Interval = TimeSpan.FromDays(days);
        }
        public TimeSpan Interval { get; set; }
        public async Task<bool> StartJob()
        {
            try
            {
                // The request is awaited, so StartJob returns false only after it finishes, and
                // returns true when any exception is thrown; that exception is not tracked.
                TrackServices.TrackEvent("Getting app updates is starting", nameof(GenerateSettingsJob), nameof(StartJob));
                await GeneralSettingsServices.GetAppUpdateAsync();
                return false;
            }
            catch (Exception)
            {
                return true;
            }

        }
    }
}

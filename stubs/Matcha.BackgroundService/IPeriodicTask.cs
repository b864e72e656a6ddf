// Stand-in for the Matcha.BackgroundService package (not served here): a task the scheduler runs
// every Interval; StartJob answering false ends its runs.
using System;
using System.Threading.Tasks;

namespace Matcha.BackgroundService
{
    public interface IPeriodicTask
    {
        TimeSpan Interval { get; set; }

        Task<bool> StartJob();
    }
}

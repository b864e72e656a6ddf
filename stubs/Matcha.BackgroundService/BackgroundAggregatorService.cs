// Stand-in for the Matcha.BackgroundService package (not served here): a working in-process
// scheduler. Tasks are added first; StartBackgroundService starts every task added since the last
// start, each on its own timer: it waits one Interval, runs StartJob, and goes on while StartJob
// answers true. WaitInterval is how a task waits out its Interval (a real delay); a test may
// replace it to let the time pass at once, the intervals staying as the app set them.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Matcha.BackgroundService
{
    public static class BackgroundAggregatorService
    {
        static readonly object gate = new object();
        static readonly List<Func<IPeriodicTask>> pending = new List<Func<IPeriodicTask>>();

        public static Func<IPeriodicTask, Task> WaitInterval { get; set; } = task => WaitAsync(task.Interval);

        public static void Add<T>(Func<T> schedule) where T : IPeriodicTask
        {
            if (schedule == null)
                throw new ArgumentNullException(nameof(schedule));

            lock (gate)
                pending.Add(() => schedule());
        }

        public static void StartBackgroundService()
        {
            List<Func<IPeriodicTask>> toStart;
            lock (gate)
            {
                toStart = new List<Func<IPeriodicTask>>(pending);
                pending.Clear();
            }

            foreach (var create in toStart)
            {
                var task = create();
                Console.WriteLine($"[Background] {task.GetType().Name} scheduled every {task.Interval}");
                Task.Run(() => RunAsync(task));
            }
        }

        static async Task RunAsync(IPeriodicTask task)
        {
            var name = task.GetType().Name;
            while (true)
            {
                await WaitInterval(task).ConfigureAwait(false);

                bool again;
                try
                {
                    again = await task.StartJob().ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"[Background] {name} failed: {ex.Message}");
                    again = true;
                }

                if (!again)
                {
                    Console.WriteLine($"[Background] {name} done, no further runs");
                    return;
                }
            }
        }

        // Task.Delay takes at most int.MaxValue milliseconds (about 24 days), so longer intervals
        // are waited in parts.
        static async Task WaitAsync(TimeSpan interval)
        {
            var left = interval;
            var longest = TimeSpan.FromMilliseconds(int.MaxValue - 1);
            while (left > TimeSpan.Zero)
            {
                var step = left > longest ? longest : left;
                await Task.Delay(step).ConfigureAwait(false);
                left -= step;
            }
        }
    }
}

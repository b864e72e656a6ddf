// The phone's main (UI) thread: one thread that runs a queue of work, with a SynchronizationContext
// so that an await begun on it comes back to it, as Android's looper does for a Forms app.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;

namespace Host.Forms
{
    public sealed class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback callback, object state)> _queue =
            new BlockingCollection<(SendOrPostCallback, object)>();
        readonly Stopwatch _sinceLastWork = Stopwatch.StartNew();
        int _pending;

        public MainLoop()
        {
            Thread = new Thread(Run) { IsBackground = true, Name = "main" };
            Thread.Start();
        }

        public Thread Thread { get; }

        public bool IsCurrent => System.Threading.Thread.CurrentThread == Thread;

        /// <summary>Raised on the main thread after each piece of work, failed or not.</summary>
        public event Action WorkDone;

        /// <summary>Raised on the main thread with what a piece of work threw and nobody caught.</summary>
        public event Action<Exception> Unhandled;

        /// <summary>True when nothing waits in the queue or runs, and nothing has for <paramref name="quiet"/>.</summary>
        public bool IsIdleFor(TimeSpan quiet)
        {
            if (Volatile.Read(ref _pending) != 0)
                return false;
            lock (_sinceLastWork)
                return _sinceLastWork.Elapsed >= quiet;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref _pending);
            _queue.Add((d, state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent)
            {
                d(state);
                return;
            }

            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(_ =>
                {
                    try { d(state); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                }, null);
                done.Wait();
            }
            if (error != null)
                throw new InvalidOperationException("Work sent to the main thread failed", error);
        }

        public override SynchronizationContext CreateCopy() => this;

        void Run()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state) in _queue.GetConsumingEnumerable())
            {
                try
                {
                    callback(state);
                }
                catch (Exception e)
                {
                    Unhandled?.Invoke(e);
                }
                try
                {
                    WorkDone?.Invoke();
                }
                catch (Exception e)
                {
                    Unhandled?.Invoke(e);
                }
                lock (_sinceLastWork)
                    _sinceLastWork.Restart();
                Interlocked.Decrement(ref _pending);
            }
        }
    }
}

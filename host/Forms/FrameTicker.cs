// The animation clock: while Forms has animations running, a frame every ~16 ms on the main thread
// (as Android's choreographer does), so FadeTo, TranslateTo and the like run to their end.
using System.Threading;
using Xamarin.Forms.Internals;

namespace Host.Forms
{
    public sealed class FrameTicker : Ticker
    {
        const int FrameMs = 16;
        readonly MainLoop _loop;
        readonly object _gate = new object();
        Timer _timer;
        int _framePending;

        public FrameTicker(MainLoop loop) => _loop = loop;

        protected override void EnableTimer()
        {
            lock (_gate)
                _timer ??= new Timer(_ => Frame(), null, FrameMs, FrameMs);
        }

        protected override void DisableTimer()
        {
            lock (_gate)
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        void Frame()
        {
            // One frame in the queue at a time: a busy main thread drops frames, it does not pile them up.
            if (Interlocked.Exchange(ref _framePending, 1) == 1)
                return;
            _loop.Post(_ =>
            {
                Volatile.Write(ref _framePending, 0);
                bool running;
                lock (_gate)
                    running = _timer != null;
                if (running)
                    SendSignals(-1);
            }, null);
        }
    }
}

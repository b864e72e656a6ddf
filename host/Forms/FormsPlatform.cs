// The Xamarin.Forms platform stand-in, for the host and for tests: what Forms.Init does on a phone
// (platform services, system resources, phone idiom, device info, the animation ticker), the main
// thread, and helpers to run work on it and wait for it to settle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host.Forms
{
    public static class FormsPlatform
    {
        static readonly object Gate = new object();
        static readonly List<Exception> errors = new List<Exception>();

        public static MainLoop MainLoop { get; private set; }

        public static Screen Screen { get; private set; }

        /// <summary>Raised (on the main thread) when Forms asks the platform to quit.</summary>
        public static event Action QuitRequested;

        /// <summary>Exceptions that reached the main loop uncaught (an async void that threw, say).</summary>
        public static IReadOnlyList<Exception> Errors
        {
            get { lock (errors) return errors.ToArray(); }
        }

        /// <summary>The page on top of the screen (a popup, a modal page, or the shown leaf page).</summary>
        public static Page TopPage => Screen?.TopPage;

        /// <summary>Once per process: sets Forms up as the phone platform does. The app's private
        /// store is under Xamarin.Essentials' FileSystem.AppDataDirectory (APP_DATA_DIR).</summary>
        public static void Init()
        {
            lock (Gate)
            {
                if (MainLoop != null)
                    return;

                var loop = new MainLoop();
                var services = new PlatformServices(loop,
                    Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "IsolatedStorage"));
                services.QuitRequested += () => QuitRequested?.Invoke();
                var screen = new Screen();
                loop.Unhandled += e =>
                {
                    lock (errors)
                        errors.Add(e);
                    Console.Error.WriteLine($"[crash] unhandled on the main thread: {e}");
                };

                Device.PlatformServices = services;
                Device.Info = new PhoneDeviceInfo();
                Device.SetIdiom(TargetIdiom.Phone);
                Device.SetFlowDirection(FlowDirection.LeftToRight);
                DependencyService.Register<ISystemResourcesProvider, SystemResources>();
                Ticker.SetDefault(new FrameTicker(loop));

                MainLoop = loop;
                Screen = screen;
                loop.WorkDone += screen.Update;
            }
        }

        /// <summary>Queues work on the main thread.</summary>
        public static void Post(Action action) => MainLoop.Post(_ => action(), null);

        /// <summary>Runs work on the main thread and waits for it.</summary>
        public static void Invoke(Action action) => MainLoop.Send(_ => action(), null);

        public static T Invoke<T>(Func<T> func)
        {
            T result = default;
            MainLoop.Send(_ => result = func(), null);
            return result;
        }

        /// <summary>Starts async work on the main thread (its awaits come back there); the task ends with it.</summary>
        public static Task InvokeAsync(Func<Task> func) => InvokeAsync(async () => { await func(); return true; });

        public static Task<T> InvokeAsync<T>(Func<Task<T>> func)
        {
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(async () =>
            {
                try { done.SetResult(await func()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task;
        }

        /// <summary>Waits until the main thread has had nothing to do for <paramref name="quiet"/>
        /// (default 300 ms); false if that did not happen within <paramref name="timeout"/> (default 30 s).
        /// Work still out on the network or in a Task.Delay is not seen, and a page that animates or
        /// loops without end (the home page types its search hint forever) never settles: wait for
        /// what the work shows with WaitFor.</summary>
        public static bool WaitIdle(TimeSpan? quiet = null, TimeSpan? timeout = null)
        {
            var q = quiet ?? TimeSpan.FromMilliseconds(300);
            var end = DateTime.UtcNow + (timeout ?? TimeSpan.FromSeconds(30));
            while (DateTime.UtcNow < end)
            {
                if (MainLoop.IsIdleFor(q))
                    return true;
                Thread.Sleep(20);
            }
            return false;
        }

        /// <summary>Checks <paramref name="condition"/> on the main thread every 50 ms until it holds;
        /// false if it did not within <paramref name="timeout"/> (default 30 s).</summary>
        public static bool WaitFor(Func<bool> condition, TimeSpan? timeout = null)
        {
            var end = DateTime.UtcNow + (timeout ?? TimeSpan.FromSeconds(30));
            while (true)
            {
                if (Invoke(condition))
                    return true;
                if (DateTime.UtcNow >= end)
                    return false;
                Thread.Sleep(50);
            }
        }

        /// <summary>Waits for a page of type <typeparamref name="TPage"/> to be shown (on top, or a
        /// navigation, tabbed or flyout page that shows the top page) and returns it (null on timeout).</summary>
        public static TPage WaitForPage<TPage>(TimeSpan? timeout = null) where TPage : Page
        {
            TPage found = null;
            WaitFor(() => (found = Screen.TopPage as TPage ?? Screen.ShownPages.OfType<TPage>().LastOrDefault()) != null, timeout);
            return found;
        }
    }
}

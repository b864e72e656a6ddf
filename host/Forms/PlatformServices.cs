// What the Android platform gives Xamarin.Forms (Device.PlatformServices): the main thread, timers,
// the animation ticker, named font sizes, hashes, downloads, the app's private store, opening URIs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host.Forms
{
    /// <summary>
    /// All main-thread work that Forms asks for, including invokes, timer callbacks and ticker
    /// frames, is queued on the single MainLoop passed in.
    /// </summary>
    public sealed class PlatformServices : IPlatformServices
    {
        /// <summary>
        /// One shared HttpClient serves every GetStreamAsync call.
        /// </summary>
        static readonly HttpClient Http = new HttpClient();
        readonly MainLoop _loop;
        readonly string _storeDirectory;
        /// <summary>
        /// Keeps a reference to each running StartTimer timer so it cannot be garbage-collected
        /// between ticks; Stop removes it.
        /// </summary>
        readonly HashSet<Timer> _timers = new HashSet<Timer>();

        public PlatformServices(MainLoop loop, string storeDirectory)
        {
            _loop = loop;
            _storeDirectory = storeDirectory;
        }

        /// <summary>Raised when Forms asks the platform to quit the application.</summary>
        public event Action QuitRequested;

        /// <summary>
        /// True on every thread except the loop's own thread.
        /// </summary>
        public bool IsInvokeRequired => !_loop.IsCurrent;

        /// <summary>
        /// Reporting Android makes Device.RuntimePlatform and OnPlatform pick their Android values.
        /// </summary>
        public string RuntimePlatform => Device.Android;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => _loop.Post(_ => action(), null);

        /// <summary>
        /// Each call makes a new FrameTicker on the same loop.
        /// </summary>
        public Ticker CreateTicker() => new FrameTicker(_loop);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        /// <summary>
        /// MD5 gives 16 bytes, and each byte is written as two lowercase hex digits, so the result
        /// is 32 characters long; a byte of 0x0A becomes "0a".
        /// </summary>
        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
                var text = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                    text.Append(b.ToString("x2"));
                return text.ToString();
            }
        }

        // Android's default text sizes, in device-independent units.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            // Any size without its own case, NamedSize.Default among them, falls to 14, the same
            // as Small.
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        /// <summary>
        /// Every name maps to Color.Default.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            // ConfigureAwait(false) keeps the continuation off the MainLoop, which is the
            // SynchronizationContext during main-thread work, so a download does not wait on a
            // busy UI queue.
            var response = await Http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            // A non-success status answers null instead of throwing.
            if (!response.IsSuccessStatusCode)
                return null;
            return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Each call makes a new IsolatedStore over the same directory.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => new IsolatedStore(_storeDirectory);

        public void OpenUriAction(Uri uri) => Console.WriteLine($"[device] open {uri}");

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            // Declared before it is assigned so the callback can refer to its own timer to re-arm
            // or stop it.
            Timer timer = null;
            // The thread-pool tick only posts; the callback itself runs on the main thread.
            timer = new Timer(_ => _loop.Post(__ =>
            {
                bool again = false;
                try
                {
                    again = callback();
                }
                finally
                {
                    // The timer is one-shot and re-armed only after the callback returns, so runs
                    // never overlap, and each interval counts from the end of the previous run. A
                    // callback that throws leaves again false, so the timer stops and the
                    // exception reaches the loop's Unhandled.
                    if (again)
                        timer.Change(interval, Timeout.InfiniteTimeSpan);
                    else
                        Stop(timer);
                }
            }, null));
            lock (_timers)
                _timers.Add(timer);
            // The timer was created with no due time, so it first fires here, after it has been
            // added to the set.
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        void Stop(Timer timer)
        {
            lock (_timers)
                _timers.Remove(timer);
            timer.Dispose();
        }

        public void QuitApplication()
        {
            Console.WriteLine("[device] quit");
            // FormsPlatform.Init forwards this event to FormsPlatform.QuitRequested.
            QuitRequested?.Invoke();
        }

        // No native views are drawn here; a view measures to what it asks for, else nothing.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(Math.Max(0, view.WidthRequest), Math.Max(0, view.HeightRequest)));
    }
}

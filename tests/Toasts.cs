using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Host.Forms;

namespace Bridario.MobileApp.Client.Tests
{
    /// <summary>What the user is told: the toasts the app shows (the toast stand-in prints them as "[toast] text").</summary>
    public static class Toasts
    {
        static readonly List<string> shown = new List<string>();
        internal static readonly List<string> Lines = new List<string>();

        sealed class Tee : TextWriter
        {
            readonly TextWriter inner;
            readonly StringBuilder line = new StringBuilder();
            public Tee(TextWriter inner) => this.inner = inner;
            public override Encoding Encoding => inner.Encoding;

            public override void Write(char value)
            {
                inner.Write(value);
                lock (shown)
                {
                    if (value != '\n') { line.Append(value); return; }
                    var text = line.ToString().TrimEnd('\r');
                    line.Clear();
                    lock (Lines) Lines.Add(text);
                    if (text.StartsWith("[toast] ")) shown.Add(text.Substring(8));
                }
            }
        }

        static Toasts() => Console.SetOut(TextWriter.Synchronized(new Tee(Console.Out)));

        /// <summary>The app's text of a resource key, in its current language.</summary>
        public static string Text(string key) => FormsPlatform.Invoke(() => (string)LanguageServices.Instance.Resources[key]);

        /// <summary>Forgets the toasts shown so far.</summary>
        public static void Clear() { lock (shown) shown.Clear(); }

        /// <summary>How many toasts have been shown so far: a mark for ShownSince.</summary>
        public static int Count { get { lock (shown) return shown.Count; } }

        public static bool Shown(string key)
        {
            var text = Text(key);
            lock (shown) return shown.Contains(text);
        }

        /// <summary>Waits until the toast of the resource <paramref name="key"/> has been shown.</summary>
        public static bool WaitFor(string key, int seconds = 10) => ShownSince(0, key, seconds);

        /// <summary>Waits until the toast of <paramref name="key"/> has been shown after the first <paramref name="mark"/> toasts.</summary>
        public static bool ShownSince(int mark, string key, int seconds = 10)
        {
            var text = Text(key);
            return FormsPlatform.WaitFor(() => { lock (shown) return shown.Skip(mark).Contains(text); }, TimeSpan.FromSeconds(seconds));
        }
    }

    /// <summary>Console lines that the device stand-ins print (opened links, shares, store review...).</summary>
    public static class Printed
    {
        static int mark;

        /// <summary>Looks only at the lines printed from now on.</summary>
        public static void Watch()
        {
            lock (Toasts.Lines) mark = Toasts.Lines.Count;
        }

        /// <summary>Waits until a line starting with <paramref name="start"/> has been printed since Watch.</summary>
        public static bool Shows(string start, int seconds = 10) =>
            FormsPlatform.WaitFor(() => { lock (Toasts.Lines) return Toasts.Lines.Skip(mark).Any(l => l.StartsWith(start)); }, TimeSpan.FromSeconds(seconds));
    }
}

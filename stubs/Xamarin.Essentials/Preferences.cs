// Stand-in for Xamarin.Essentials Preferences (the package's netstandard build throws here):
// key/value settings kept in a file under FileSystem.AppDataDirectory, so they survive a restart.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly object gate = new object();
        static Dictionary<string, string> values;

        static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "preferences.txt");

        // One line per key: escaped key, a tab, escaped value.
        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>(StringComparer.Ordinal);
                    if (File.Exists(FilePath))
                    {
                        foreach (var line in File.ReadAllLines(FilePath))
                        {
                            var tab = line.IndexOf('\t');
                            if (tab > 0)
                                values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                        }
                    }
                }
                return values;
            }
        }

        static void Save()
        {
            var lines = new List<string>();
            foreach (var pair in Values)
                lines.Add(Uri.EscapeDataString(pair.Key) + "\t" + Uri.EscapeDataString(pair.Value));
            File.WriteAllLines(FilePath, lines);
        }

        static void SetValue(string key, string value)
        {
            lock (gate)
            {
                Values[key] = value;
                Save();
            }
        }

        static bool TryGetValue(string key, out string value)
        {
            lock (gate)
                return Values.TryGetValue(key, out value);
        }

        public static bool ContainsKey(string key)
        {
            lock (gate)
                return Values.ContainsKey(key);
        }

        public static void Remove(string key)
        {
            lock (gate)
            {
                if (Values.Remove(key))
                    Save();
            }
        }

        public static int Get(string key, int defaultValue) =>
            TryGetValue(key, out var s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;

        public static bool Get(string key, bool defaultValue) =>
            TryGetValue(key, out var s) && bool.TryParse(s, out var v) ? v : defaultValue;

        public static void Set(string key, int value) => SetValue(key, value.ToString(CultureInfo.InvariantCulture));

        public static void Set(string key, bool value) => SetValue(key, value.ToString());

        /// <summary>
        /// The string overloads of Get and Set are internal in this stub, while Xamarin.Essentials
        /// offers them publicly.
        /// </summary>
        internal static string Get(string key, string defaultValue) => TryGetValue(key, out var s) ? s : defaultValue;

        internal static void Set(string key, string value) => SetValue(key, value);
    }
}

// Stand-in for Xamarin.Essentials FileSystem (the package's netstandard build has no device):
// the app's private storage is a folder on disk, APP_DATA_DIR, else a folder under the temp dir.
using System;
using System.IO;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        static readonly Lazy<string> appDataDirectory = new Lazy<string>(() =>
        {
            var dir = Environment.GetEnvironmentVariable("APP_DATA_DIR");
            if (string.IsNullOrWhiteSpace(dir))
                dir = Path.Combine(Path.GetTempPath(), "app-data");
            dir = Path.GetFullPath(dir);
            Directory.CreateDirectory(dir);
            return dir;
        });

        public static string AppDataDirectory => appDataDirectory.Value;
    }
}

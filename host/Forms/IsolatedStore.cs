// The app's private store as Forms sees it (IIsolatedStorageFile; UriImageSource keeps its cache
// there): a folder on disk.
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Host.Forms
{
    public sealed class IsolatedStore : IIsolatedStorageFile
    {
        readonly string _root;

        public IsolatedStore(string root)
        {
            _root = root;
            // Only the root is created here; CreateDirectoryAsync must make any subfolder before a
            // file is opened inside it.
            Directory.CreateDirectory(root);
        }

        /// <summary>
        /// Leading slashes and backslashes are trimmed because Path.Combine returns a rooted second
        /// argument unchanged: "/cache/a.png" maps to root/cache/a.png instead of escaping the
        /// root.
        /// </summary>
        string Full(string path) => Path.Combine(_root, path.TrimStart('/', '\\'));

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) =>
            Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        /// <summary>
        /// The FileStream is opened synchronously and returned as a finished task; the caller owns
        /// it and must dispose it.
        /// </summary>
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
            Task.FromResult<Stream>(new FileStream(Full(path), mode, access));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }
}

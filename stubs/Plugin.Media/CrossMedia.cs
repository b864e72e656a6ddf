// Stand-in for the Plugin.Media package (not served here; camera and gallery are the device's):
// the picture the user takes or picks is the file named by MEDIA_FILE; without it the user
// cancels and the answer is null. The file is handed over as it is (not resized or recompressed).
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        static readonly Lazy<IMedia> current = new Lazy<IMedia>(() => new MediaImplementation());

        public static IMedia Current => current.Value;
    }

    class MediaImplementation : IMedia
    {
        public Task<bool> Initialize() => Task.FromResult(true);

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Answer("camera");

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) => Answer("gallery");

        static Task<MediaFile> Answer(string source)
        {
            var path = Environment.GetEnvironmentVariable("MEDIA_FILE");
            if (string.IsNullOrWhiteSpace(path))
            {
                Console.WriteLine($"[Media] {source}: cancelled by the user");
                return Task.FromResult<MediaFile>(null);
            }

            path = Path.GetFullPath(path);
            if (!File.Exists(path))
                return Task.FromException<MediaFile>(new FileNotFoundException("MEDIA_FILE names no file", path));

            Console.WriteLine($"[Media] {source}: {path}");
            return Task.FromResult(new MediaFile(path));
        }
    }
}

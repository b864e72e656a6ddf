// Stand-in for the Plugin.Media package (not served here; camera and gallery are the device's):
// the types the app uses.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        Task<bool> Initialize();

        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);

        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
    }

    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path ?? throw new ArgumentNullException(nameof(path));
        }

        public string Path { get; }

        // A new stream at the start of the file on every call.
        public Stream GetStream() => File.OpenRead(Path);
    }

    public enum PhotoSize
    {
        Full,
        Medium
    }

    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }

        public bool SaveToAlbum { get; set; }

        public bool SaveMetaData { get; set; }

        public int? MaxWidthHeight { get; set; }

        public int CompressionQuality { get; set; } = 100;

        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
    }

    public class PickMediaOptions
    {
        public bool SaveMetaData { get; set; }

        public int? MaxWidthHeight { get; set; }

        public int CompressionQuality { get; set; } = 100;

        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;

        public bool RotateImage { get; set; }
    }
}

// Stand-in for Plugin.Media (Xam.Plugin.Media, not served for net10.0): taking or picking a photo asks
// CrossMedia.PhotoProvider (set by the device host), which returns the path of an image file, or null when cancelled.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum CameraDevice
    {
        Rear, Front
    }

    public enum PhotoSize
    {
        Small, Medium, Large, Full, Custom, MaxWidthHeight
    }

    public class StoreCameraMediaOptions
    {
        public CameraDevice DefaultCamera { get; set; }
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
        public int CompressionQuality { get; set; } = 100;
        public int CustomPhotoSize { get; set; } = 100;
        public string Name { get; set; }
    }

    public class PickMediaOptions
    {
        public bool RotateImage { get; set; } = true;
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
        public int CompressionQuality { get; set; } = 100;
        public int CustomPhotoSize { get; set; } = 100;
    }

    public sealed class MediaFile : IDisposable
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);

        public void Dispose()
        {
        }
    }

    public class MediaPermissionException : Exception
    {
        public MediaPermissionException(params string[] permissions) : base(string.Join(", ", permissions) + " permission(s) are required.")
        {
            Permissions = permissions;
        }

        public IEnumerable<string> Permissions { get; }
    }

    public class MediaFileNotFoundException : Exception
    {
        public MediaFileNotFoundException(string path) : base("Unable to locate media file at " + path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    public interface IMedia
    {
        Task<bool> Initialize();
        bool IsCameraAvailable { get; }
        bool IsTakePhotoSupported { get; }
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        // Returns the path of the photo taken or picked, or null when the user cancels; set by the device host.
        public static Func<Task<string>> PhotoProvider { get; set; }

        public static IMedia Current { get; } = new MediaImplementation();
    }

    internal sealed class MediaImplementation : IMedia
    {
        public Task<bool> Initialize() => Task.FromResult(true);

        /// <summary>
        /// Camera availability here only reflects whether CrossMedia.PhotoProvider is set, unlike
        /// Plugin.Media, which asks the device whether it has a camera.
        /// </summary>
        public bool IsCameraAvailable => CrossMedia.PhotoProvider != null;

        public bool IsTakePhotoSupported => true;

        /// <summary>
        /// The options are ignored here: no camera choice, resizing or compression is applied,
        /// unlike Plugin.Media, which applies them to the saved photo.
        /// </summary>
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => GetPhotoAsync();

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) => GetPhotoAsync();

        private static async Task<MediaFile> GetPhotoAsync()
        {
            var provider = CrossMedia.PhotoProvider;
            var path = provider == null ? null : await provider();
            if (path == null)
                return null;
            if (!File.Exists(path))
                throw new MediaFileNotFoundException(path);
            return new MediaFile(path);
        }
    }
}

// Stand-in for FFImageLoading (Xamarin.FFImageLoading + .Transformations, not served for net10.0), its platform-free
// part: the image service and its configuration, the fluent load requests (TaskParameter, which only records what
// was asked; the Android project's Into(ImageView) shows it), transformations that carry their parameters, an MD5
// helper and a folder-backed disk cache.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using FFImageLoading.Cache;
using FFImageLoading.Config;
using FFImageLoading.Helpers;
using FFImageLoading.Work;

namespace FFImageLoading
{
    /// <summary>
    /// ImageService.Instance hands out TaskParameter requests and a lazily completed Configuration,
    /// whose MD5Helper and DiskCache the Android loader uses to key and store downloaded images.
    /// </summary>
    public interface IImageService
    {
        Configuration Config { get; }
        bool PauseWork { get; }
        void Initialize(Configuration configuration);
        TaskParameter LoadUrl(string url, TimeSpan? cacheDuration = null);
        TaskParameter LoadFile(string filepath);
        TaskParameter LoadCompiledResource(string resourceName);
        void SetPauseWork(bool pauseWork);
    }

    public sealed class ImageService : IImageService
    {
        private Configuration _config;

        public static IImageService Instance { get; } = new ImageService();

        public Configuration Config => _config ?? (_config = Complete(new Configuration()));

        public bool PauseWork { get; private set; }

        public void Initialize(Configuration configuration) => _config = Complete(configuration);

        private static Configuration Complete(Configuration config)
        {
            config.MD5Helper = config.MD5Helper ?? new MD5Helper();
            config.DiskCache = config.DiskCache ?? new SimpleDiskCache(Path.Combine(Path.GetTempPath(), "FFSimpleDiskCache"), config);
            return config;
        }

        public TaskParameter LoadUrl(string url, TimeSpan? cacheDuration = null) => new TaskParameter(ImageSource.Url, url) { CacheDuration = cacheDuration };

        public TaskParameter LoadFile(string filepath) => new TaskParameter(ImageSource.Filepath, filepath);

        public TaskParameter LoadCompiledResource(string resourceName) => new TaskParameter(ImageSource.CompiledResource, resourceName);

        /// <summary>
        /// This stub only records the flag and nothing here reads PauseWork, whereas FFImageLoading
        /// holds back queued loads while work is paused.
        /// </summary>
        public void SetPauseWork(bool pauseWork) => PauseWork = pauseWork;
    }

    public static class ObjectExtensions
    {
        public static bool TryDispose(this IDisposable obj)
        {
            try
            {
                obj?.Dispose();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

namespace FFImageLoading.Config
{
    public class Configuration
    {
        public int MaxMemoryCacheSize { get; set; }
        public bool AnimateGifs { get; set; } = true;
        public TimeSpan DiskCacheDuration { get; set; } = TimeSpan.FromDays(30);
        public int HttpReadTimeout { get; set; } = 30;
        public IMiniLogger Logger { get; set; }
        public IDiskCache DiskCache { get; set; }
        public IMD5Helper MD5Helper { get; set; }
    }
}

namespace FFImageLoading.Helpers
{
    public interface IMiniLogger
    {
        void Debug(string message);
        void Error(string errorMessage);
        void Error(string errorMessage, Exception ex);
    }

    public interface IMD5Helper
    {
        string MD5(string input);
    }

    public class MD5Helper : IMD5Helper
    {
        public string MD5(string input)
        {
            var hash = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(input ?? string.Empty));
            return Convert.ToHexString(hash);
        }
    }
}

namespace FFImageLoading.Cache
{
    public enum CacheType
    {
        Memory, Disk, All, None
    }

    public interface IDiskCache
    {
        Task<string> GetFilePathAsync(string key);
        Task AddOrUpdateAsync(string key, byte[] bytes, TimeSpan duration);
    }

    // One file per key in a folder; a file older than its duration counts as absent.
    public class SimpleDiskCache : IDiskCache
    {
        private readonly string _folder;
        private readonly Configuration _config;

        public SimpleDiskCache(string folder, Configuration config)
        {
            _folder = folder;
            _config = config;
        }

        public Task<string> GetFilePathAsync(string key)
        {
            var path = Path.Combine(_folder, key);
            var fresh = File.Exists(path) && File.GetLastWriteTimeUtc(path) + _config.DiskCacheDuration > DateTime.UtcNow;
            return Task.FromResult(fresh ? path : null);
        }

        /// <summary>
        /// The duration argument is ignored here: GetFilePathAsync judges freshness by
        /// Configuration.DiskCacheDuration alone, whereas FFImageLoading keeps each entry's own
        /// duration.
        /// </summary>
        public async Task AddOrUpdateAsync(string key, byte[] bytes, TimeSpan duration)
        {
            Directory.CreateDirectory(_folder);
            await File.WriteAllBytesAsync(Path.Combine(_folder, key), bytes);
        }
    }
}

namespace FFImageLoading.Work
{
    public enum ImageSource
    {
        Filepath, Url, ApplicationBundle, CompiledResource, Stream, EmbeddedResource
    }

    public interface ITransformation
    {
        string Key { get; }
    }

    public interface IScheduledWork
    {
        void Cancel();
        bool IsCancelled { get; }
        bool IsCompleted { get; }
    }

    // A load request: where the image comes from and the options asked for; shown by the platform's Into(view).
    public class TaskParameter
    {
        public TaskParameter(ImageSource source, string path)
        {
            Source = source;
            Path = path;
        }

        public ImageSource Source { get; }
        public string Path { get; }
        public TimeSpan? CacheDuration { get; set; }
        public CacheType? CacheType { get; private set; }
        public (string Path, ImageSource Source)? LoadingPlaceholderSpec { get; private set; }
        public (string Path, ImageSource Source)? ErrorPlaceholderSpec { get; private set; }
        public (int Count, int DelayInMs) RetrySpec { get; private set; }
        public (int Width, int Height)? DownSampleSize { get; private set; }
        public List<ITransformation> Transformations { get; } = new List<ITransformation>();
        public bool FadeAnimationEnabled { get; private set; } = true;
        public bool BitmapOptimizationsEnabled { get; private set; }

        private TaskParameter Set(Action change)
        {
            change();
            return this;
        }

        public TaskParameter WithCache(CacheType cacheType) => Set(() => CacheType = cacheType);
        public TaskParameter LoadingPlaceholder(string path, ImageSource source = ImageSource.Filepath) => Set(() => LoadingPlaceholderSpec = (path, source));
        public TaskParameter ErrorPlaceholder(string filepath, ImageSource source = ImageSource.Filepath) => Set(() => ErrorPlaceholderSpec = (filepath, source));
        public TaskParameter Retry(int retryCount = 0, int millisecondDelay = 0) => Set(() => RetrySpec = (retryCount, millisecondDelay));
        /// <summary>
        /// allowUpscale is dropped in this stub, while FFImageLoading records it with the request.
        /// </summary>
        public TaskParameter DownSample(int width = 0, int height = 0, bool? allowUpscale = null) => Set(() => DownSampleSize = (width, height));
        public TaskParameter Transform(IEnumerable<ITransformation> transformations) => Set(() => Transformations.AddRange(transformations ?? Enumerable.Empty<ITransformation>()));
        /// <summary>
        /// enabledOnMemoryCache and duration are dropped in this stub, while FFImageLoading records
        /// them with the request.
        /// </summary>
        public TaskParameter FadeAnimation(bool enabled, bool? enabledOnMemoryCache = null, int? duration = null) => Set(() => FadeAnimationEnabled = enabled);
        public TaskParameter BitmapOptimizations(bool enabled) => Set(() => BitmapOptimizationsEnabled = enabled);
    }
}

namespace FFImageLoading.Transformations
{
    public class CircleTransformation : ITransformation
    {
        public CircleTransformation() : this(0d, null)
        {
        }

        public CircleTransformation(double borderSize, string borderHexColor)
        {
            BorderSize = borderSize;
            BorderHexColor = borderHexColor;
        }

        public double BorderSize { get; }
        public string BorderHexColor { get; }
        public string Key => $"CircleTransformation,borderSize={BorderSize},borderHexColor={BorderHexColor}";
    }

    public class RoundedTransformation : ITransformation
    {
        public RoundedTransformation(double radius) : this(radius, 1d, 1d)
        {
        }

        public RoundedTransformation(double radius, double cropWidthRatio, double cropHeightRatio)
        {
            Radius = radius;
            CropWidthRatio = cropWidthRatio;
            CropHeightRatio = cropHeightRatio;
        }

        public double Radius { get; }
        public double CropWidthRatio { get; }
        public double CropHeightRatio { get; }
        public string Key => $"RoundedTransformation,radius={Radius},cropWidthRatio={CropWidthRatio},cropHeightRatio={CropHeightRatio}";
    }

    public class BlurredTransformation : ITransformation
    {
        public BlurredTransformation(double radius)
        {
            Radius = radius;
        }

        public double Radius { get; }
        public string Key => $"BlurredTransformation,radius={Radius}";
    }
}

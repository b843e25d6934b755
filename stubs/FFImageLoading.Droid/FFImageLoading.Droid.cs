// Stand-in for FFImageLoading's Android part (Xamarin.FFImageLoading platform, .Transformations and .Mvvmcross; not
// served for net10.0), on top of the platform-free stubs/FFImageLoading. Into(imageView) shows the loading
// placeholder, then loads the image off the UI thread: a URL from the disk cache (key = MD5 of the URL) or over HTTP
// (then cached; retried as asked), a file from disk, a compiled resource or bundle file as the drawable of that name;
// the decoded bitmap (or the error placeholder) is then set on the view on the UI thread. Transformations are recorded
// with the request (ImageViewAsync.LastRequest) but no pixels are changed, except by RoundedTransformation.ToRounded,
// which crops and rounds a bitmap's pixels. MvxCachedImageView loads whatever its ImagePath names.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using FFImageLoading.Base;
using FFImageLoading.Cache;
using FFImageLoading.Transformations;
using FFImageLoading.Views;
using FFImageLoading.Work;

namespace FFImageLoading
{
    /// <summary>
    /// Into starts one ImageLoaderTask per call and returns it so the caller can cancel it; the
    /// task keeps the TaskParameter and the view, and every change to the view goes through its
    /// Show, which posts to the main looper and drops the change once the task is cancelled.
    /// </summary>
    public static class TaskParameterPlatformExtensions
    {
        public static IScheduledWork Into(this TaskParameter parameters, ImageView imageView)
        {
            var work = new ImageLoaderTask(parameters, imageView);
            work.Start();
            return work;
        }
    }
}

namespace FFImageLoading.Base
{
    // One load of a TaskParameter into an image view.
    public sealed class ImageLoaderTask : IScheduledWork
    {
        static readonly HttpClient Http = new HttpClient();

        readonly TaskParameter _parameters;
        readonly ImageView _view;

        public ImageLoaderTask(TaskParameter parameters, ImageView view)
        {
            _parameters = parameters;
            _view = view;
        }

        public bool IsCancelled { get; private set; }

        public bool IsCompleted { get; private set; }

        public Task Completion { get; private set; }

        /// <summary>
        /// Cancel only sets a flag: a download or file read already running keeps going, and only
        /// the posts made by Show are skipped, unlike FFImageLoading, which also stops the load
        /// itself.
        /// </summary>
        public void Cancel() => IsCancelled = true;

        internal void Start()
        {
            if (_view is ImageViewAsync async)
            {
                async.LastRequest = _parameters;
            }
            if (_parameters.LoadingPlaceholderSpec is (string path, ImageSource source))
            {
                Show(() => ShowResource(path, source));
            }
            Completion = Task.Run(LoadAsync);
        }

        async Task LoadAsync()
        {
            var (count, delay) = _parameters.RetrySpec;
            for (var attempt = 0; ; attempt++)
            {
                try
                {
                    if (await TryLoadAsync(_parameters.Path, _parameters.Source))
                    {
                        break;
                    }
                }
                catch (Exception e) when (attempt < count)
                {
                    ImageService.Instance.Config.Logger?.Error("Image load failed: " + _parameters.Path, e);
                    await Task.Delay(delay);
                    continue;
                }
                catch (Exception e)
                {
                    ImageService.Instance.Config.Logger?.Error("Image load failed: " + _parameters.Path, e);
                }
                if (_parameters.ErrorPlaceholderSpec is (string path, ImageSource source))
                {
                    Show(() => ShowResource(path, source));
                }
                break;
            }
            IsCompleted = true;
        }

        async Task<bool> TryLoadAsync(string path, ImageSource source)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            byte[] bytes = null;
            switch (source)
            {
                case ImageSource.Url:
                    bytes = await DownloadAsync(path);
                    break;
                case ImageSource.Filepath:
                    bytes = File.Exists(path) ? await File.ReadAllBytesAsync(path) : null;
                    break;
                case ImageSource.CompiledResource:
                case ImageSource.ApplicationBundle:
                    return ResourceId(path) != 0 && Show(() => ShowResource(path, source));
            }
            var bitmap = bytes == null ? null : BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
            return bitmap != null && Show(() => _view.SetImageBitmap(bitmap));
        }

        async Task<byte[]> DownloadAsync(string url)
        {
            var config = ImageService.Instance.Config;
            var key = config.MD5Helper.MD5(url);
            // This stub has no memory cache, so CacheType.Memory still reads the disk cache and
            // only skips writing to it, whereas FFImageLoading keeps such images in memory only.
            var cached = _parameters.CacheType == CacheType.None ? null : await config.DiskCache.GetFilePathAsync(key);
            if (cached != null)
            {
                return await File.ReadAllBytesAsync(cached);
            }
            using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(config.HttpReadTimeout));
            var bytes = await Http.GetByteArrayAsync(url, timeout.Token);
            if (_parameters.CacheType != CacheType.None && _parameters.CacheType != CacheType.Memory)
            {
                await config.DiskCache.AddOrUpdateAsync(key, bytes, _parameters.CacheDuration ?? config.DiskCacheDuration);
            }
            return bytes;
        }

        int ResourceId(string name)
        {
            var context = _view.Context;
            return context?.Resources.GetIdentifier(System.IO.Path.GetFileNameWithoutExtension(name), "drawable", context.PackageName) ?? 0;
        }

        /// <summary>
        /// Placeholders come only from a file or from a drawable named after the path; any other
        /// source falls through to the drawable lookup, whereas FFImageLoading can load a
        /// placeholder from any image source.
        /// </summary>
        void ShowResource(string path, ImageSource source)
        {
            if (source == ImageSource.Filepath && File.Exists(path))
            {
                _view.SetImageBitmap(BitmapFactory.DecodeFile(path));
                return;
            }
            var id = ResourceId(path);
            if (id != 0)
            {
                _view.SetImageResource(id);
            }
        }

        bool Show(Action action)
        {
            if (IsCancelled)
            {
                return true;
            }
            Looper.MainLooper.Post(() =>
            {
                if (!IsCancelled)
                {
                    action();
                }
            });
            return true;
        }
    }
}

namespace FFImageLoading.Views
{
    public class ImageViewAsync : ImageView
    {
        public ImageViewAsync(Context context) : base(context)
        {
        }

        public ImageViewAsync(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ImageViewAsync(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        // The last load request shown in this view (source, placeholders, transformations...).
        public TaskParameter LastRequest { get; internal set; }
    }
}

namespace FFImageLoading.Cross
{
    public class MvxCachedImageView : ImageViewAsync
    {
        string _imagePath;
        IScheduledWork _work;

        public MvxCachedImageView(Context context) : base(context)
        {
        }

        public MvxCachedImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected MvxCachedImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public string ImagePath
        {
            get => _imagePath;
            set
            {
                if (_imagePath == value)
                {
                    return;
                }
                _imagePath = value;
                _work?.Cancel();
                if (string.IsNullOrWhiteSpace(value))
                {
                    SetImageDrawable(null);
                    return;
                }
                var service = ImageService.Instance;
                var request = value.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || value.StartsWith("https://", StringComparison.OrdinalIgnoreCase)
                    ? service.LoadUrl(value)
                    : File.Exists(value) ? service.LoadFile(value) : service.LoadCompiledResource(value);
                _work = request.Into(this);
            }
        }
    }
}

namespace FFImageLoading.Transformations
{
    public static class RoundedTransformationExtensions
    {
        extension(RoundedTransformation)
        {
            // Crops the bitmap (centred) to the width:height ratio, makes the corners outside the radius transparent and
            // paints a border of borderSize pixels in borderHexColor.
            public static Bitmap ToRounded(Bitmap source, float rad, double cropWidthRatio, double cropHeightRatio, double borderSize, string borderHexColor)
            {
                double ratio = cropWidthRatio / cropHeightRatio;
                int width = source.Width, height = source.Height;
                if (width / (double)height > ratio)
                {
                    width = (int)Math.Round(height * ratio);
                }
                else
                {
                    height = (int)Math.Round(width / ratio);
                }
                int left = (source.Width - width) / 2, top = (source.Height - height) / 2;
                var pixels = new int[width * height];
                source.GetPixels(pixels, 0, width, left, top, width, height);
                var border = string.IsNullOrEmpty(borderHexColor) ? (int?)null : Color.ParseColor(borderHexColor).ToArgb();
                var radius = Math.Min(rad, Math.Min(width, height) / 2f);
                for (var y = 0; y < height; y++)
                {
                    for (var x = 0; x < width; x++)
                    {
                        var distance = EdgeDistance(x + 0.5f, y + 0.5f, width, height, radius);
                        if (distance < 0)
                        {
                            pixels[y * width + x] = 0;
                        }
                        else if (border != null && distance < borderSize)
                        {
                            pixels[y * width + x] = border.Value;
                        }
                    }
                }
                var result = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
                result.SetPixels(pixels, 0, width, 0, 0, width, height);
                return result;
            }
        }

        // Distance from the point to the edge of the rounded rectangle (negative outside).
        static float EdgeDistance(float x, float y, int width, int height, float radius)
        {
            var straight = Math.Min(Math.Min(x, width - x), Math.Min(y, height - y));
            var cx = x < radius ? radius : x > width - radius ? width - radius : x;
            var cy = y < radius ? radius : y > height - radius ? height - radius : y;
            if (cx == x || cy == y)
            {
                return straight;
            }
            return radius - (float)Math.Sqrt((x - cx) * (x - cx) + (y - cy) * (y - cy));
        }
    }
}

/*
 * Loads images into ImageViews through FFImageLoading. A DownloadImageConfig carries the request,
 * and DownloadImage applies only the options that differ from their defaults. LoadUserImage builds
 * a circular profile-picture request and picks a remote, compiled-resource or local-file source
 * from the form of the url. GetQR renders a ZXing QR bitmap. A private LruCache subclass measures
 * bitmap entries in kilobytes.
 */
using Android.Graphics;
using FFImageLoading;
using FFImageLoading.Cache;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Util;
using Java.Lang;
using Plugin.CurrentActivity;
using ZXing.Common;
using ZXing.Mobile;
using JavaObject = Java.Lang.Object;
using ZXing.QrCode.Internal;
using Android.Runtime;

namespace ZentaTo.Customer.Droid.Helper
{
    /// <summary>
    /// Pairs a placeholder name with its source kind, which defaults to a compiled resource.
    /// </summary>
    public class ImagePlaceHolder
    {
        public string Resource { get; private set; }
        public ImageSource ResourceType { get; private set; }
        public ImagePlaceHolder(string resource, ImageSource type = ImageSource.CompiledResource)
        {
            this.Resource = resource;
            this.ResourceType = type;
        }
    }

    public class DownloadImageConfig
    {
        public ImagePlaceHolder Loading { get; set; }
        public ImagePlaceHolder Error { get; set; }
        public string Url { get; private set; }
        public Android.Widget.ImageView Container { get; private set; }
        public int RetryCount { get; set; }
        public int RetryDelay { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public IEnumerable<ITransformation> Transformations { get; set; }
        public bool Animation { get; private set; }
        public CacheType CacheType { get; set; }
        /// <summary>
        /// Defaults are 3 retries 5000 apart and CacheType.All. Width and Height start at 0, which
        /// turns downsampling off.
        /// </summary>
        public DownloadImageConfig(string url, Android.Widget.ImageView container, bool animation = true)
        {
            this.Url = url;
            this.Container = container;
            this.RetryCount = 3;
            this.RetryDelay = 5000;
            this.CacheType = FFImageLoading.Cache.CacheType.All;
            this.Animation = animation;
        }
    }

    public static class ImageHelper
    {
        public static void DownloadImage(DownloadImageConfig config)
        {
            // Loading is skipped only when the url is empty and the container is also null. An
            // empty url with a container still starts a load.
            if (config == null || (string.IsNullOrEmpty(config.Url) && config.Container == null)) return;
            var task = ImageService.Instance.LoadUrl(config.Url).Retry(config.RetryCount, config.RetryDelay);
            if (config.Loading != null) task = task.LoadingPlaceholder(config.Loading.Resource, config.Loading.ResourceType);
            if (config.Error != null) task = task.ErrorPlaceholder(config.Error.Resource, config.Error.ResourceType);
            // Downsampling applies only when both sides are non-zero.
            if (config.Width != 0 && config.Height != 0) task = task.DownSample(config.Width, config.Height);
            if (config.Transformations != null) task = task.Transform(config.Transformations);
            if (!config.Animation) task = task.FadeAnimation(false);
            // Only non-All cache types are passed to WithCache.
            if (config.CacheType != CacheType.All) task = task.WithCache(config.CacheType);
            task.Into(config.Container);
        }

        /// <summary>
        /// sampleWith sets both downsample dimensions. A white border is used when white is true,
        /// otherwise an orange one, with width 15 in both cases.
        /// </summary>
        public static void LoadUserImage(this Android.Widget.ImageView image, string url, bool white, int sampleWith)
        {
            var transformations = white ? new List<ITransformation>() { new CircleTransformation(15, "#ffffff") } : new List<ITransformation>() { new CircleTransformation(15, "#ff9103") };

            // A null url or any url containing "http" goes through the retrying remote loader with
            // disk caching. Other values are treated as resource or file paths.
            if (url == null || url.Contains("http"))
            {
                DownloadImage(
                                new DownloadImageConfig(url, image)
                                {
                                    Loading = new ImagePlaceHolder("profile", ImageSource.CompiledResource),
                                    Error = new ImagePlaceHolder("profile", ImageSource.CompiledResource),
                                    RetryCount = 3,
                                    RetryDelay = 5000,
                                    Width = sampleWith,
                                    Height = sampleWith,
                                    Transformations = transformations,
                                    CacheType = CacheType.Disk
                                }
                            );
            }
            else
            {
                TaskParameter parameter;
                var image64 = url;
                if (image64.StartsWith("res:", StringComparison.OrdinalIgnoreCase))
                    {
                        // The text after "res:" names the compiled resource. For example,
                        // "res:avatar.png" loads "avatar.png".
                        var path = image64.Split(new[] { "res:" }, StringSplitOptions.None)[1];
                        parameter = ImageService.Instance.LoadCompiledResource(path);
                    }
                    else
                    {
                        // A value without the prefix is treated as a local file path.
                        parameter = ImageService.Instance.LoadFile(image64);
                    }

                    parameter.ErrorPlaceholder("profile.png", ImageSource.CompiledResource)
                            .LoadingPlaceholder("profile.png", ImageSource.CompiledResource)
                            .DownSample(sampleWith, sampleWith)
                            .Transform(transformations)
                            .Into(image);
            }
        }

        /// <summary>
        /// Encodes qrLink as a 600x600 QR code bitmap.
        /// </summary>
        public static Bitmap GetQR(string qrLink)
        {
            var BarcodeWriter = new BarcodeWriter()
            {
                Format = ZXing.BarcodeFormat.QR_CODE,
                Options = new EncodingOptions()
                {
                    Width = 600,
                    Height = 600
                }
            };
            var bitmapQR = BarcodeWriter.Write(qrLink);
            return bitmapQR;
        }

        /// <summary>
        /// The capacity passed to the constructor is in kilobytes, because SizeOf reports each
        /// entry in KB.
        /// </summary>
        private class MemoryLimitedLruCache : Android.Util.LruCache {
            public MemoryLimitedLruCache(int size) : base(size) {
            }
            /// <summary>
            /// Calls Bitmap.getByteCount through JNI, so every value must be a Java Bitmap. For
            /// example, a 600x600 ARGB_8888 bitmap is 1,440,000 bytes, which counts as 1406 KB.
            /// </summary>
            protected override int SizeOf(JavaObject key, JavaObject value) {
                var bitmapClass = Android.Runtime.JNIEnv.FindClass("android/graphics/Bitmap");
                var sizeMethod = Android.Runtime.JNIEnv.GetMethodID(bitmapClass, "getByteCount", "()I");
                var bitmapSize = Android.Runtime.JNIEnv.CallIntMethod(value.Handle, sizeMethod);
                return bitmapSize / 1024;
            }
        }
    }
}

/*
 * Turns a "content:" URI or a "res:" name into a Bitmap for binding, returning null for empty
 * input, other schemes, lookups that find nothing and any exception.
 */
using System;
using System.Globalization;
using System.IO;

using Android;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Provider;

using FFImageLoading;
using FFImageLoading.Transformations;

using MvvmCross.Converters;

using Plugin.CurrentActivity;

namespace ZentaTo.Customer.Droid.Converters
{
    public class ContentUrlToImageConverter : MvxValueConverter<string, Bitmap>
    {
        protected override Bitmap Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            try
            {
                if (value.StartsWith("content:"))
                {
                    Bitmap bitmap;

                    // API 29 and up decode through ImageDecoder; older versions use MediaStore's
                    // GetBitmap, which reads the same URI through the current activity's
                    // ContentResolver.
                    if ((int)Build.VERSION.SdkInt >= 29)
                    {
                        var source = ImageDecoder.CreateSource(CrossCurrentActivity.Current.Activity.ContentResolver, Android.Net.Uri.Parse(value));
                        bitmap = ImageDecoder.DecodeBitmap(source);
                    }
                    else
                    {
                        bitmap = MediaStore.Images.Media.GetBitmap(CrossCurrentActivity.Current.Activity.ContentResolver, Android.Net.Uri.Parse(value));
                    }

                    // The decoded bitmap is passed through FFImageLoading's rounding
                    // transformation before it is returned.
                    return RoundedTransformation.ToRounded(bitmap, 0, 1, 1, 0, null);
                }
                if (value.StartsWith("res:"))
                {
                    // Replace removes every "res:" in the string, so "res:Icon.png" resolves as
                    // "Icon.png", then as drawable "icon" in Resolve.
                    return Resolve(value.Replace("res:", ""));
                }
            }
            catch (Exception)
            {
            }

            // Values with neither prefix, and failures swallowed by the catch above, all end here.
            return null;
        }

        private Bitmap Resolve(string identifier)
        {
            var filename = System.IO.Path.GetFileNameWithoutExtension(identifier);
            // GetIdentifier returns 0 when no drawable has that lowercased name, which Resolve
            // turns into null.
            var id = Context.Resources.GetIdentifier(filename.ToLowerInvariant(), "drawable", Context.PackageName);

            if (id == 0)
            {
                return null;
            }

            // GetResult blocks until the resource has been decoded.
            return BitmapFactory.DecodeResourceAsync(CrossCurrentActivity.Current.Activity.Resources, id).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Each access wraps the application context in a new ContextWrapper.
        /// </summary>
        private Context Context
        {
            get
            {
                return new ContextWrapper(Android.App.Application.Context);
            }
        }
    }
}

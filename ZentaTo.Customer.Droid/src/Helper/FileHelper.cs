/*
 * Writes a bitmap as a PNG, either a bitmap passed in or one drawn from a view, to the public
 * Pictures folder or to the app cache. On API 29 and above the image goes through a MediaStore
 * record. Older versions write the file directly. Errors do not propagate. The public save shows a
 * toast, and the cache save returns null silently.
 */
using Android.App;
using Android.Content;
using Android.Provider;
using Android.Widget;
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Java.IO;
using Environment = Android.OS.Environment;
using File = Java.IO.File;

namespace ZentaTo.Customer.Droid.Helper
{
    public static class FileHelper
    {
        /// <summary>
        /// If both are given, image is used; imageView is drawn only when image is null. The caller
        /// receives null from the MediaStore branch whenever that branch fails.
        /// </summary>
        public static File SaveImageToFile(
             Activity activity,
             string imageName,
             ImageView imageView = null,
             Bitmap image = null,
             bool delete = false)
        {
            File file = null;

            // From API 29 the image is written through a MediaStore record. The RelativePath
            // column places it under Pictures.
            if ((int)Build.VERSION.SdkInt >= 29)
            {
                var resolver = activity.ContentResolver;

                var contentValues = new ContentValues();
                contentValues.Put(MediaStore.MediaColumns.DisplayName, imageName);
                contentValues.Put(MediaStore.MediaColumns.MimeType, "image/png");
                contentValues.Put(MediaStore.MediaColumns.RelativePath, $"{Environment.DirectoryPictures}");

                System.IO.Stream outputStream = null;
                Android.Net.Uri contentUri = null;

                try
                {
                    // Insert creates the MediaStore row before any bytes exist. A null result
                    // means the row could not be made, so the method throws into the catch below.
                    contentUri = resolver.Insert(MediaStore.Images.Media.ExternalContentUri, contentValues);
                    if (contentUri == null)
                    {
                        throw new Exception("Failed to create new MediaStore record.");
                    }

                    outputStream = resolver.OpenOutputStream(contentUri);
                    if (outputStream == null)
                    {
                        throw new Exception("Failed to get output stream.");
                    }

                    var imgToSave = image ?? CreateBitmapFromView(imageView);

                    // Compress reports failure by returning false rather than throwing, so the
                    // method raises an exception here to reach the cleanup.
                    if (!imgToSave.Compress(Bitmap.CompressFormat.Png, 95, outputStream))
                    {
                        throw new Exception("Failed to save bitmap.");
                    }

                    // The File returned here is built from the Pictures path and imageName, not
                    // read back from contentUri.
                    var EXTERNAL_DOCUMENTS_DIR = Environment.GetExternalStoragePublicDirectory(Environment.DirectoryPictures);
                    file = new File(EXTERNAL_DOCUMENTS_DIR.ToString(), imageName);
                }
                catch (Exception e)
                {
                    // This removes the row created by Insert so no empty gallery entry is left
                    // behind. Because file is still null, the caller receives null.
                    if (contentUri != null)
                    {
                        resolver.Delete(contentUri, null, null);
                    }
                    Toast.MakeText(activity, activity.GetString(Resource.String.textAlertSaveImage), ToastLength.Short).Show();
                    contentUri = null;
                }
                finally
                {
                    // The stream is closed whether compression succeeded or threw.
                    if (outputStream != null)
                    {
                        outputStream.Close();
                    }
                }
            }
            else
            {
                // file is assigned before the try, so this branch returns the path even when
                // writing fails.
                var EXTERNAL_DOCUMENTS_DIR = Environment.GetExternalStoragePublicDirectory(Environment.DirectoryPictures);
                file = new File(EXTERNAL_DOCUMENTS_DIR.ToString(), imageName);

                try
                {
                    var imgToSave = image ?? CreateBitmapFromView(imageView);


                    // Any previous image with the same name is removed before a fresh one is
                    // written.
                    if (file.Exists()) file.Delete();

                    using (var fileStrem = new System.IO.FileStream(file.AbsolutePath, System.IO.FileMode.Create))
                    {
                        imgToSave.Compress(Bitmap.CompressFormat.Png, 95, fileStrem);
                    }
                }
                catch
                {
                    Toast.MakeText(activity, activity.GetString(Resource.String.textAlertSaveImage), ToastLength.Short).Show();
                }
            }

            return file;
        }

        /// <summary>
        /// Draws the view at its measured size, so the view must already be measured. A zero width
        /// or height makes CreateBitmap throw. ARGB_8888 uses 4 bytes per pixel, so a 600x600 view
        /// needs 1,440,000 bytes.
        /// </summary>
        private static Bitmap CreateBitmapFromView(View view)
        {
            Bitmap bitmap = Bitmap.CreateBitmap(view.MeasuredWidth, view.MeasuredHeight, Bitmap.Config.Argb8888);
            Canvas canvas = new Canvas(bitmap);
            Drawable bgDrawable = view.Background;
            if (bgDrawable != null)
            {
                // The background is painted first so the view's content is drawn over it.
                bgDrawable.Draw(canvas);
            }
            view.Draw(canvas);

            return bitmap;
        }

        /// <summary>
        /// Saves into an "images" folder under the app cache directory, creating it if needed. Any
        /// exception leaves the result null.
        /// </summary>
        internal static File SaveImageToCacheDir(Activity activity, Bitmap image, string imageName)
        {
            File fileResult = null;
            try
            {
                var imagesFolder = new File(activity.CacheDir, "images");

                imagesFolder.Mkdirs();
                var stream = new System.IO.FileStream(imagesFolder?.ToString() + "/" + imageName, System.IO.FileMode.Create);
                if (!image.Compress(Bitmap.CompressFormat.Png, 95, stream))
                {
                    throw new Exception("Failed to save bitmap.");
                }
                stream.Close();
                fileResult = new File(imagesFolder, imageName);
            }
            catch
            {
            }

            return fileResult;
        }
    }
}

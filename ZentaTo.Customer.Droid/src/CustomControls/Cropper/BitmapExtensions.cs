/*
 * Turns an Android Bitmap into a PNG byte array by compressing it into an in-memory stream and
 * copying the stream out.
 */
using System.IO;
using Android.Graphics;

namespace ZentaTo.Customer.Cropper
{
    public static class BitmapExtensions
    {
        /// <summary>
        /// The bitmap encoded as PNG.
        /// </summary>
        public static byte[] BitmapToBytes(this Bitmap bitmap)
        {
            using (var stream = new MemoryStream())
            {
                // PNG is lossless, so Android ignores the quality value of 100 for this format.
                bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
                return stream.ToArray();
            }
        }
    }
}

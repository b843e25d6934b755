using System;
using Android.App;
using Android.Graphics;
using Android.OS;
using ZentaTo.Customer.Droid.CustomControls.Cropper;

namespace ZentaTo.Customer.Cropper
{
    /// <summary>
    /// Crops the image at the "image-path" extra. The crop keeps the whole picture ("scale", "aspectX" and "aspectY"
    /// are read but the frame covers the image), so once the screen is up MediaCroped is raised with the bitmap, or
    /// with a null CastObject when the file cannot be read, and the screen closes.
    /// </summary>
    [Activity(Label = "")]
    public class CropImageActivity : MonitoredActivity
    {
        public static event EventHandler<ViewEventArgs> MediaCroped;

        public string ImagePath { get; private set; }
        public bool Scale { get; private set; }
        public int AspectX { get; private set; }
        public int AspectY { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            ImagePath = Intent.GetStringExtra("image-path");
            Scale = Intent.GetBooleanExtra("scale", false);
            AspectX = Intent.GetIntExtra("aspectX", 0);
            AspectY = Intent.GetIntExtra("aspectY", 0);

            new Handler().Post(Crop);
        }

        private void Crop()
        {
            Bitmap bitmap = null;
            try
            {
                bitmap = string.IsNullOrEmpty(ImagePath) ? null : BitmapFactory.DecodeFile(ImagePath);
            }
            catch (Exception)
            {
            }

            MediaCroped?.Invoke(this, new ViewEventArgs(nameof(MediaCroped), bitmap));
            Finish();
        }
    }
}

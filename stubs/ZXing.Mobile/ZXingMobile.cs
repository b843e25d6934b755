// Stand-in for ZXing.Net.Mobile's Android layer (not served for net10.0), on top of the served ZXing.Net:
// BarcodeWriter encodes with ZXing.Net and renders the matrix into an Android Bitmap's pixels. MobileBarcodeScanner.Scan
// opens the scanner screen (ZxingActivity, showing the custom overlay or the top/bottom texts) and waits for the code
// the camera reads: the device calls MobileBarcodeScanner.ScanText(text) (or CancelScan / back, giving null).
// ScanHandler (optional) answers every scan at once instead. The app checks the camera permission itself before
// scanning, so the scanner asks none and PermissionsHandler has no request of its own to complete.
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing.Mobile
{
    public class BitmapRenderer : IBarcodeRenderer<Bitmap>
    {
        public Color Foreground { get; set; } = Color.Black;
        public Color Background { get; set; } = Color.White;

        public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content) => Render(matrix, format, content, null);

        public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
        {
            var width = matrix.Width;
            var height = matrix.Height;
            var pixels = new int[width * height];
            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    pixels[y * width + x] = matrix[x, y] ? Foreground : Background;
                }
            }
            var bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
            bitmap.SetPixels(pixels, 0, width, 0, 0, width, height);
            return bitmap;
        }
    }

    public class BarcodeWriter : BarcodeWriter<Bitmap>
    {
        public BarcodeWriter()
        {
            Renderer = new BitmapRenderer();
        }
    }

    public class MobileBarcodeScanner
    {
        static MobileBarcodeScanner _pending;
        TaskCompletionSource<Result> _result;

        public static Application Application { get; private set; }

        // Optional: answers each scan with the text read (null = cancelled).
        public static Func<MobileBarcodeScanner, Task<string>> ScanHandler { get; set; }

        // The scan waiting for a code, if any.
        public static MobileBarcodeScanner Pending => _pending;

        public bool UseCustomOverlay { get; set; }
        public View CustomOverlay { get; set; }
        public string TopText { get; set; }
        public string BottomText { get; set; }

        public static void Initialize(Application app) => Application = app;

        public Task<Result> Scan()
        {
            _result = new TaskCompletionSource<Result>(TaskCreationOptions.RunContinuationsAsynchronously);
            _pending = this;
            var context = (Context)Application ?? Android.App.Application.Context;
            context.StartActivity(new Intent(context, typeof(ZxingActivity)).AddFlags(ActivityFlags.NewTask));
            if (ScanHandler != null)
            {
                ScanHandler(this).ContinueWith(t => Complete(t.IsCompletedSuccessfully ? t.Result : null));
            }
            return _result.Task;
        }

        // For the device: the camera reads a code; false when no scan is waiting.
        public static bool ScanText(string text) => _pending?.Complete(text) ?? false;

        // For the device: the user leaves the scanner without a code.
        public static bool CancelScan() => _pending?.Complete(null) ?? false;

        bool Complete(string text)
        {
            if (_pending != this)
            {
                return false;
            }
            _pending = null;
            Looper.MainLooper.Post(() =>
            {
                foreach (var activity in ActivityStack.Activities.OfType<ZxingActivity>().Where(a => a.Scanner == this))
                {
                    activity.Finish();
                }
            });
            _result.TrySetResult(text == null ? null : new Result(text, System.Text.Encoding.UTF8.GetBytes(text), null, BarcodeFormat.QR_CODE));
            return true;
        }

        internal void Cancel() => Complete(null);
    }

    // The scanner screen: the overlay the app gave, else its top and bottom texts.
    [Activity(Label = "Scanner")]
    public class ZxingActivity : Activity
    {
        internal MobileBarcodeScanner Scanner { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Scanner = MobileBarcodeScanner.Pending;
            var overlay = Scanner?.UseCustomOverlay == true ? Scanner.CustomOverlay : null;
            if (overlay == null)
            {
                var layout = new LinearLayout(this) { Orientation = Orientation.Vertical };
                layout.AddView(new TextView(this) { Text = Scanner?.TopText });
                layout.AddView(new TextView(this) { Text = Scanner?.BottomText });
                overlay = layout;
            }
            (overlay.Parent as ViewGroup)?.RemoveView(overlay);
            SetContentView(overlay);
        }

        public override void OnBackPressed()
        {
            Scanner?.Cancel();
            base.OnBackPressed();
        }

        protected override void OnDestroy()
        {
            Scanner?.Cancel();
            base.OnDestroy();
        }
    }
}

namespace ZXing.Net.Mobile.Android
{
    public static class PermissionsHandler
    {
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }
}

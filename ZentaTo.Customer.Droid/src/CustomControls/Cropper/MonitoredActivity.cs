using Android.App;

namespace ZentaTo.Customer.Cropper
{
    /// <summary>
    /// Base of the cropper's screens; the purchase prompt checks for it so it never covers the cropper.
    /// </summary>
    public class MonitoredActivity : Activity
    {
    }
}

using Android.App;
using Android.Widget;

namespace ZentaTo.Customer.Droid.CustomControls.Dialogs.Builders
{
    public partial class LoadingBuilder : BaseBuilder
    {
        /// <summary>
        /// A plain dialog on the current activity holding only an indeterminate progress bar;
        /// LoadingDialogFragment makes it modal.
        /// </summary>
        private Dialog CreateDialog()
        {
            var activity = GetActivity<Activity>(null);
            var dialog = new Dialog(activity);
            dialog.SetContentView(new ProgressBar(activity) { Indeterminate = true });
            return dialog;
        }
    }
}

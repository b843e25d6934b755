// The app's QR-scanner overlay (its file is missing from the repository): the scanner screen's two texts, one above
// and one below the viewfinder.
using System;
using Android.Content;
using Android.Runtime;
using Android.Widget;

namespace ZentaTo.Customer.Droid.CustomControls.QrScanner
{
    public class ZentaToCustomOverlay : LinearLayout
    {
        readonly TextView _top;
        readonly TextView _bottom;

        public ZentaToCustomOverlay(Context context) : base(context)
        {
            Orientation = Orientation.Vertical;
            _top = new TextView(context);
            _bottom = new TextView(context);
            AddView(_top);
            AddView(_bottom);
        }

        protected ZentaToCustomOverlay(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public string TopText
        {
            get => _top.Text;
            set => _top.Text = value;
        }

        public string BottomText
        {
            get => _bottom.Text;
            set => _bottom.Text = value;
        }
    }
}

// Stand-in for AndroidX AppCompat (Xamarin.AndroidX.AppCompat, not served for net10.0): AppCompatActivity (a
// FragmentActivity with a support action bar), AppCompatDialog and AppCompatDialogFragment, and the AppCompat widgets
// the app lays out (SwitchCompat, Toolbar).
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace AndroidX.AppCompat.App
{
    public class ActionBar : Java.Lang.Object
    {
        public bool IsShowing { get; private set; } = true;

        public void Hide() => IsShowing = false;

        public void Show() => IsShowing = true;
    }

    public static class AppCompatDelegate
    {
        public static bool CompatVectorFromResourcesEnabled { get; set; }
    }

    public class AppCompatActivity : FragmentActivity
    {
        public AppCompatActivity()
        {
        }

        protected AppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        // Null once the window asked for no title (Window.FeatureNoTitle), as with a NoActionBar theme.
        public ActionBar SupportActionBar { get; private set; } = new ActionBar();

        /// <summary>
        /// Always returns true and acts only on NoTitle, where it drops the action bar; AppCompat
        /// returns whether the feature was enabled and throws once the content view has been added.
        /// </summary>
        public bool SupportRequestWindowFeature(int featureId)
        {
            if (featureId == (int)WindowFeatures.NoTitle)
            {
                SupportActionBar = null;
            }
            return true;
        }
    }

    public class AppCompatDialog : Android.App.Dialog
    {
        public AppCompatDialog(Context context) : base(context)
        {
        }

        public AppCompatDialog(Context context, int theme) : base(context, theme)
        {
        }
    }

    public class AppCompatDialogFragment : DialogFragment
    {
        public AppCompatDialogFragment()
        {
        }

        protected AppCompatDialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState) => new AppCompatDialog(RequireContext(), Theme);
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class SwitchCompat : CompoundButton
    {
        public SwitchCompat(Context context) : base(context)
        {
        }

        public SwitchCompat(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected SwitchCompat(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context)
        {
        }

        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}

/*
 * GetActivity returns the given activity, or when it is null the current one cast to T, which is
 * null if none is set or it is not a T.
 */
using Android.App;

using Plugin.CurrentActivity;

namespace ZentaTo.Customer.Droid.CustomControls.Dialogs.Builders
{
    public abstract class BaseBuilder
    {
        protected T GetActivity<T>(T activity) where T : Activity
        {
            if (activity == null)
                activity = CrossCurrentActivity.Current?.Activity as T;

            return activity;
        }
    }
}

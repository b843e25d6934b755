// Stand-in for Plugin.CurrentActivity (not served for net10.0): the activity on top, read from the activity manager
// stand-in (Android.App.ActivityStack.Top), which already tracks every activity's lifecycle, so Init has nothing to hook.
using Android.App;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; }
        void Init(Application application, Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();
    }

    public class CurrentActivityImplementation : ICurrentActivity
    {
        public Activity Activity => ActivityStack.Top;

        public void Init(Application application, Bundle bundle)
        {
        }
    }
}

// Stand-in for the Android-only part of Xamarin.Essentials (Platform, absent from its netstandard build): Init keeps
// the activity it is given; the app asks no Essentials permission (it uses Plugin.Permissions), so a permission result
// has no pending Essentials request to complete.
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static Activity CurrentActivity { get; private set; }

        public static void Init(Activity activity, Bundle bundle) => CurrentActivity = activity;

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }
}

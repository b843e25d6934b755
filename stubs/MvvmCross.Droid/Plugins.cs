// Stand-in for MvvmCross plugins' Android side (not served by any registry): location watcher (fed by the device's
// fix, see SetDeviceLocation), web browser and phone call tasks (ACTION_VIEW / ACTION_DIAL intents, which the Android
// stand-in reports as started in another app), and the file store's native paths under the app's files directory.
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;
using Android.OS;
using MvvmCross.Exceptions;
using MvvmCross.Plugin.File;
using MvvmCross.Plugin.Location;
using MvvmCross.Plugin.PhoneCall;
using MvvmCross.Plugin.WebBrowser;

namespace MvvmCross.Plugin.Location
{
    /// <summary>
    /// Watches the device's position: SetDeviceLocation (the device, a test) gives a fix, which every started
    /// watcher delivers on the UI looper; a watcher started while a fix is known delivers it at once.
    /// </summary>
    public class MvxAndroidLocationWatcher : IMvxLocationWatcher
    {
        private static readonly List<MvxAndroidLocationWatcher> Watchers = new List<MvxAndroidLocationWatcher>();
        private static MvxGeoLocation _deviceLocation;
        private Action<MvxGeoLocation> _success;

        public static MvxGeoLocation DeviceLocation
        {
            get
            {
                lock (Watchers)
                    return _deviceLocation;
            }
        }

        public static void SetDeviceLocation(double latitude, double longitude)
        {
            var fix = new MvxGeoLocation
            {
                Coordinates = new MvxCoordinates { Latitude = latitude, Longitude = longitude },
                Timestamp = DateTimeOffset.Now,
            };
            List<MvxAndroidLocationWatcher> started;
            lock (Watchers)
            {
                _deviceLocation = fix;
                started = new List<MvxAndroidLocationWatcher>(Watchers);
            }
            started.ForEach(w => w.Deliver(fix));
        }

        public bool Started { get; private set; }
        public MvxGeoLocation CurrentLocation { get; private set; }
        public MvxGeoLocation LastSeenLocation { get; private set; }

        public void Start(MvxLocationOptions options, Action<MvxGeoLocation> success, Action<MvxLocationError> error)
        {
            MvxGeoLocation known;
            lock (Watchers)
            {
                if (Started)
                    throw new MvxException("Location watcher already started");
                Started = true;
                _success = success;
                Watchers.Add(this);
                known = _deviceLocation;
            }
            if (known != null)
                Deliver(known);
        }

        public void Stop()
        {
            lock (Watchers)
            {
                Started = false;
                _success = null;
                Watchers.Remove(this);
            }
        }

        private void Deliver(MvxGeoLocation fix) => Looper.MainLooper.Post(() =>
        {
            var success = _success;
            if (!Started || success == null)
                return;
            CurrentLocation = LastSeenLocation = fix;
            success(fix);
        });
    }
}

namespace MvvmCross.Plugin.WebBrowser.Platforms.Android
{
    internal static class MvxExternalIntent
    {
        /// <summary>From the top activity when there is one, else from the application context in a new task.</summary>
        public static void Start(Intent intent)
        {
            var activity = ActivityStack.Top;
            if (activity != null && !activity.IsFinishing)
                activity.StartActivity(intent);
            else
                Application.Context.StartActivity(intent.AddFlags(ActivityFlags.NewTask));
        }
    }

    public class MvxWebBrowserTask : IMvxWebBrowserTask
    {
        public void ShowWebPage(string url) =>
            MvxExternalIntent.Start(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(url)));
    }
}

namespace MvvmCross.Plugin.PhoneCall
{
    public class MvxPhoneCallTask : IMvxPhoneCallTask
    {
        public void MakePhoneCall(string name, string number) =>
            MvvmCross.Plugin.WebBrowser.Platforms.Android.MvxExternalIntent.Start(new Intent(Intent.ActionDial, global::Android.Net.Uri.Parse("tel:" + number)));
    }
}

namespace MvvmCross.Plugin.File
{
    public class MvxAndroidFileStore : IMvxFileStore
    {
        public string NativePath(string path) => Path.Combine(Application.Context.FilesDir.Path, path ?? string.Empty);
    }
}

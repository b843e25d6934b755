// Stand-in for AndroidX Core (Xamarin.AndroidX.Core, not served for net10.0): the compat helpers the app calls.
// Notifications built with NotificationCompat.Builder become Android.App.Notification objects posted to the
// NotificationManager stand-in (which the device prints); ContextCompat reads the app's resources; FileProvider gives
// a content URI whose data (ContentResolver.FileFor) is a copy of the file.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {
        public abstract class Style : Java.Lang.Object
        {
            internal abstract void Apply(Notification notification);
        }

        public class BigTextStyle : Style
        {
            string _bigText;
            string _summary;

            public BigTextStyle BigText(string cs)
            {
                _bigText = cs;
                return this;
            }

            public BigTextStyle SetSummaryText(string cs)
            {
                _summary = cs;
                return this;
            }

            internal override void Apply(Notification notification)
            {
                notification.BigText = _bigText;
                if (_summary != null)
                {
                    notification.Extras.PutString("android.summaryText", _summary);
                }
            }
        }

        public class Builder : Java.Lang.Object
        {
            readonly Notification _notification = new Notification();
            Style _style;

            public Builder(Context context, string channelId)
            {
                Context = context;
                _notification.ChannelId = channelId;
            }

            public Context Context { get; }

            Builder Set(System.Action<Notification> change)
            {
                change(_notification);
                return this;
            }

            public Builder SetSmallIcon(int icon) => Set(n => n.SmallIcon = icon);
            public Builder SetColor(int argb) => Set(n => n.Color = argb);
            public Builder SetContentTitle(string title) => Set(n => n.Title = title);
            public Builder SetContentText(string text) => Set(n => n.Text = text);
            public Builder SetContentInfo(string info) => Set(n => n.Extras.PutString("android.infoText", info));
            public Builder SetAutoCancel(bool autoCancel) => Set(n => n.AutoCancel = autoCancel);
            public Builder SetContentIntent(PendingIntent intent) => Set(n => n.ContentIntent = intent);
            public Builder SetSound(Android.Net.Uri sound) => Set(n => n.Sound = sound);
            public Builder SetVibrate(long[] pattern) => Set(n => n.Extras.PutString("android.vibrate", string.Join(",", pattern)));
            public Builder SetLights(int argb, int onMs, int offMs) => Set(n => n.Extras.PutIntArray("android.lights", new[] { argb, onMs, offMs }));
            public Builder SetLargeIcon(Bitmap icon) => Set(n => n.Extras.PutParcelable("android.largeIcon", icon as Android.OS.IParcelable));

            public Builder SetStyle(Style style)
            {
                _style = style;
                return this;
            }

            /// <summary>
            /// Every call returns the builder's one Notification and stamps When at that moment, so
            /// setters used after Build change notifications already built; AndroidX makes a new
            /// Notification on each call.
            /// </summary>
            public Notification Build()
            {
                _style?.Apply(_notification);
                _notification.When = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                return _notification;
            }
        }
    }

    public sealed class NotificationManagerCompat : Java.Lang.Object
    {
        readonly NotificationManager _manager;

        NotificationManagerCompat(NotificationManager manager)
        {
            _manager = manager;
        }

        public static NotificationManagerCompat From(Context context) =>
            new NotificationManagerCompat((NotificationManager)context.GetSystemService(Context.NotificationService));

        public void Notify(int id, Notification notification) => _manager.Notify(id, notification);

        public void Cancel(int id) => _manager.Cancel(id);
    }

    // Intents to start together from a notification; the pending intent starts the last one (the app's screen).
    public sealed class TaskStackBuilder : Java.Lang.Object
    {
        readonly Context _context;
        readonly List<Intent> _intents = new List<Intent>();

        TaskStackBuilder(Context context)
        {
            _context = context;
        }

        public static TaskStackBuilder Create(Context context) => new TaskStackBuilder(context);

        public TaskStackBuilder AddNextIntentWithParentStack(Intent nextIntent)
        {
            // Adds only this intent; AndroidX also puts the activity's declared parent activities
            // ahead of it.
            _intents.Add(nextIntent);
            return this;
        }

        public PendingIntent GetPendingIntent(int requestCode, int flags) =>
            PendingIntent.GetActivity(_context, requestCode, _intents.Last(), (PendingIntentFlags)flags);
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id);

        public static ColorStateList GetColorStateList(Context context, int id) => context.Resources.GetColorStateList(id);

        public static Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id);
    }

    public class FileProvider : Java.Lang.Object
    {
        /// <summary>
        /// The path is always /root plus the absolute path, checked against no configured roots;
        /// AndroidX builds it from the provider's paths XML and throws IllegalArgumentException for
        /// a file outside them.
        /// </summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            var uri = Android.Net.Uri.Parse("content://" + authority + "/root" + file.AbsolutePath);
            if (File.Exists(file.AbsolutePath))
            {
                File.Copy(file.AbsolutePath, ContentResolver.FileFor(uri), true);
            }
            return uri;
        }
    }
}

namespace AndroidX.Core.Content.PM
{
    public static class PackageInfoCompat
    {
        public static long GetLongVersionCode(PackageInfo info) => info.LongVersionCode;
    }
}

namespace AndroidX.Core.Graphics
{
    public static class ColorUtils
    {
        /// <summary>
        /// No range check: AndroidX throws IllegalArgumentException unless alpha is 0 to 255, while
        /// here only alpha's low 8 bits survive the shift, so 256 gives alpha 0.
        /// </summary>
        public static int SetAlphaComponent(int color, int alpha) => (color & 0x00FFFFFF) | (alpha << 24);
    }
}

namespace AndroidX.Core.Graphics.Drawable
{
    public static class DrawableCompat
    {
        public static Android.Graphics.Drawables.Drawable Wrap(Android.Graphics.Drawables.Drawable drawable) => drawable;
    }
}

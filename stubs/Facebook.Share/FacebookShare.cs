// Stand-in for the Facebook share SDK (Xamarin.Facebook.Share.Android, not served for net10.0): link content built
// with its builders; ShareDialog can always show link content (without the Facebook app it falls back to the web
// share page) and records what it shares in ShareDialog.Shared.
using System.Collections.Generic;
using System.Linq;
using Android.App;

namespace Xamarin.Facebook
{
    // The SDK's entry point; nothing in the app calls it (the namespace is only imported).
    public static class FacebookSdk
    {
    }
}

namespace Xamarin.Facebook.Share.Model
{
    public abstract class ShareContent : Java.Lang.Object
    {
        public Android.Net.Uri ContentUrl { get; internal set; }

        public abstract class Builder : Java.Lang.Object
        {
            internal Android.Net.Uri Url { get; private set; }

            public Builder SetContentUrl(Android.Net.Uri contentUrl)
            {
                Url = contentUrl;
                return this;
            }
        }
    }

    public class ShareLinkContent : ShareContent
    {
        public string Quote { get; private set; }

        public override string ToString() => ContentUrl + (Quote != null ? " \"" + Quote + "\"" : string.Empty);

        public new class Builder : ShareContent.Builder
        {
            string _quote;

            public Builder SetQuote(string quote)
            {
                _quote = quote;
                return this;
            }

            public ShareLinkContent Build() => new ShareLinkContent { ContentUrl = Url, Quote = _quote };
        }
    }
}

namespace Xamarin.Facebook.Share.Widget
{
    using Xamarin.Facebook.Share.Model;

    public class ShareDialog : Java.Lang.Object
    {
        static readonly List<ShareContent> _shared = new List<ShareContent>();

        public ShareDialog(Activity activity)
        {
            Activity = activity;
        }

        public Activity Activity { get; }

        // What was shared to Facebook, oldest first.
        public static IReadOnlyList<ShareContent> Shared
        {
            get
            {
                lock (_shared)
                {
                    return _shared.ToList();
                }
            }
        }

        public bool CanShow(ShareContent content, Mode mode) => content != null;

        public void Show(ShareContent content)
        {
            lock (_shared)
            {
                _shared.Add(content);
            }
        }

        public sealed class Mode : Java.Lang.Object
        {
            Mode(string name)
            {
                Name = name;
            }

            public string Name { get; }

            public static Mode Automatic { get; } = new Mode("AUTOMATIC");
        }
    }
}

// Stand-in for Firebase's Android SDKs (Xamarin.Firebase.Messaging/Iid/DynamicLinks/Analytics/Crashlytics, not served
// for net10.0). Messaging: the device's FCM token (FirebaseInstanceId.Token, made once, settable), topic subscriptions
// (FirebaseMessaging.Topics), and push delivery: FirebaseMessagingService.DeliverMessage(message) / DeliverNewToken(token)
// run the app's messaging service on a worker thread, as FCM does. Dynamic links: GetDynamicLink resolves the intent's
// data (or the given link) to its deep link, the `link` query parameter of a long dynamic link or else the URL itself;
// no data gives a successful task with a null result. Analytics events and Crashlytics reports are kept in order.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Gms.Tasks;
using Android.OS;
using Android.Runtime;
using Task = Android.Gms.Tasks.Task;
using Uri = Android.Net.Uri;

namespace Firebase.Iid
{
    public class InstanceIdResult : Java.Lang.Object
    {
        internal InstanceIdResult(string id, string token)
        {
            Id = id;
            Token = token;
        }

        public string Id { get; }
        public string Token { get; }
    }

    public class FirebaseInstanceId : Java.Lang.Object
    {
        static string _token;

        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        public string Id { get; } = Guid.NewGuid().ToString("N").Substring(0, 11);

        // The registration token of this app install.
        public static string Token
        {
            // Static and settable here, and created locally from random GUIDs. In the Xamarin
            // binding Token is a read-only instance property, read as
            // FirebaseInstanceId.Instance.Token, and the token comes from FCM.
            get => _token ??= Guid.NewGuid().ToString("N").Substring(0, 11) + ":APA91b" + Convert.ToBase64String(Guid.NewGuid().ToByteArray()).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            set => _token = value;
        }

        public Task GetInstanceId() => Task.FromResult(new InstanceIdResult(Id, Token));
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessaging : Java.Lang.Object
    {
        static readonly HashSet<string> _topics = new HashSet<string>();

        public static FirebaseMessaging Instance { get; } = new FirebaseMessaging();

        // The topics this install is subscribed to.
        public static IReadOnlyCollection<string> Topics
        {
            get
            {
                lock (_topics)
                {
                    return _topics.ToList();
                }
            }
        }

        /// <summary>
        /// The task has already completed successfully when it is returned, and nothing reaches a
        /// server. In the real SDK the task completes only after FCM confirms the subscription.
        /// UnsubscribeFromTopic below works the same way.
        /// </summary>
        public Task SubscribeToTopic(string topic)
        {
            lock (_topics)
            {
                _topics.Add(topic);
            }
            return Task.FromResult(null);
        }

        public Task UnsubscribeFromTopic(string topic)
        {
            lock (_topics)
            {
                _topics.Remove(topic);
            }
            return Task.FromResult(null);
        }
    }

    public class RemoteMessage : Java.Lang.Object
    {
        readonly Notification _notification;

        public RemoteMessage(IDictionary<string, string> data, string title = null, string body = null)
        {
            Data = new Dictionary<string, string>(data ?? new Dictionary<string, string>());
            _notification = title == null && body == null ? null : new Notification(title, body);
        }

        public IDictionary<string, string> Data { get; }

        public Notification GetNotification() => _notification;

        public class Notification : Java.Lang.Object
        {
            internal Notification(string title, string body)
            {
                Title = title;
                Body = body;
            }

            public string Title { get; }
            public string Body { get; }
        }
    }

    public class FirebaseMessagingService : Service
    {
        public FirebaseMessagingService()
        {
        }

        public FirebaseMessagingService(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }

        public virtual void OnNewToken(string token)
        {
        }

        public virtual void OnDeletedMessages()
        {
        }

        public virtual void OnMessageSent(string msgId)
        {
        }

        public virtual void OnSendError(string msgId, Java.Lang.Exception exception)
        {
        }

        // For the device: a push message arrives; the app's service gets it on a worker thread.
        public static System.Threading.Tasks.Task DeliverMessage(RemoteMessage message) => Run(service => service.OnMessageReceived(message));

        // For the device: FCM issues a new registration token.
        public static System.Threading.Tasks.Task DeliverNewToken(string token)
        {
            Firebase.Iid.FirebaseInstanceId.Token = token;
            return Run(service => service.OnNewToken(token));
        }

        static System.Threading.Tasks.Task Run(Action<FirebaseMessagingService> call)
        {
            var type = Application.AppTypes().FirstOrDefault(t => typeof(FirebaseMessagingService).IsAssignableFrom(t) && !t.IsAbstract)
                ?? throw new InvalidOperationException("The app has no FirebaseMessagingService.");
            return System.Threading.Tasks.Task.Run(() =>
            {
                // Every delivery creates, starts and destroys its own service instance. Android
                // instead keeps a running service alive and hands it further intents.
                var service = (FirebaseMessagingService)Activator.CreateInstance(type);
                service.OnCreate();
                try
                {
                    call(service);
                }
                finally
                {
                    service.OnDestroy();
                }
            });
        }
    }
}

namespace Firebase.DynamicLinks
{
    public class PendingDynamicLinkData : Java.Lang.Object
    {
        internal PendingDynamicLinkData(Uri link)
        {
            Link = link;
        }

        public Uri Link { get; }
    }

    public class FirebaseDynamicLinks : Java.Lang.Object
    {
        public static FirebaseDynamicLinks Instance { get; } = new FirebaseDynamicLinks();

        public Task GetDynamicLink(Intent intent) => GetDynamicLink(intent?.Data);

        public Task GetDynamicLink(Uri dynamicLinkUri)
        {
            if (dynamicLinkUri == null)
            {
                return Task.FromResult(null);
            }
            // Short links are never resolved here. Without a link parameter, the URL itself
            // becomes the deep link, where the real SDK looks the short link up over the network.
            var deepLink = dynamicLinkUri.GetQueryParameter("link");
            return Task.FromResult(new PendingDynamicLinkData(deepLink != null ? Uri.Parse(deepLink) : dynamicLinkUri));
        }
    }
}

namespace Firebase.Analytics
{
    public class FirebaseAnalytics : Java.Lang.Object
    {
        static readonly FirebaseAnalytics _instance = new FirebaseAnalytics();
        static readonly List<(string Name, Bundle Parameters)> _events = new List<(string, Bundle)>();

        public static FirebaseAnalytics GetInstance(Context context) => _instance;

        // The events logged, oldest first.
        public static IReadOnlyList<(string Name, Bundle Parameters)> Events
        {
            get
            {
                lock (_events)
                {
                    return _events.ToList();
                }
            }
        }

        /// <summary>
        /// Every name and bundle is recorded as given. The real SDK checks event names, such as
        /// their length and reserved prefixes, drops invalid events, and uploads the rest.
        /// </summary>
        public void LogEvent(string name, Bundle parameters)
        {
            lock (_events)
            {
                _events.Add((name, parameters));
            }
        }
    }
}

namespace Firebase.Crashlytics
{
    public class FirebaseCrashlytics : Java.Lang.Object
    {
        readonly Dictionary<string, object> _keys = new Dictionary<string, object>();
        readonly List<string> _log = new List<string>();
        readonly List<Exception> _exceptions = new List<Exception>();

        public static FirebaseCrashlytics Instance { get; } = new FirebaseCrashlytics();

        public string UserId { get; private set; }

        public IReadOnlyDictionary<string, object> CustomKeys
        {
            get
            {
                lock (_keys)
                {
                    return new Dictionary<string, object>(_keys);
                }
            }
        }

        public IReadOnlyList<string> LogLines
        {
            get
            {
                lock (_log)
                {
                    return _log.ToList();
                }
            }
        }

        // Non-fatal exceptions recorded, oldest first.
        public IReadOnlyList<Exception> RecordedExceptions
        {
            get
            {
                lock (_exceptions)
                {
                    return _exceptions.ToList();
                }
            }
        }

        void Key(string key, object value)
        {
            lock (_keys)
            {
                _keys[key] = value;
            }
        }

        public void SetCustomKey(string key, string value) => Key(key, value);
        public void SetCustomKey(string key, int value) => Key(key, value);
        public void SetCustomKey(string key, bool value) => Key(key, value);
        public void SetCustomKey(string key, double value) => Key(key, value);

        public void SetUserId(string identifier) => UserId = identifier;

        public void Log(string message)
        {
            lock (_log)
            {
                _log.Add(message);
            }
        }

        public void RecordException(Java.Lang.Throwable throwable)
        {
            lock (_exceptions)
            {
                _exceptions.Add(throwable);
            }
            // The report goes to the console and the in-memory list only. Real Crashlytics sends
            // non-fatal reports to its backend.
            Console.Error.WriteLine($"[Crashlytics] non-fatal {throwable.InnerException?.GetType().Name ?? throwable.GetType().Name}: {throwable.Message}");
        }
    }
}

/*
 * Receives Firebase Cloud Messaging events and turns data messages into Android notifications.
 * When a new token arrives, the device subscribes to the platform-wide topic and, if a country is
 * stored, sends the token registration along with that country's prefix. An incoming message is
 * copied into a case-insensitive dictionary and switched on its NotificationType value.
 * PushNotificationManager turns the fields into a notification model that carries an MvvmCross
 * view model request. A Notification* helper turns that request into a PendingIntent, and
 * SendNotification builds and posts the notification. Both entry points make sure MvvmCross setup
 * is initialized before anything is resolved from its IoC container.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using AndroidX.Core.App;
using Firebase.Messaging;
using MvvmCross;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using ZentaTo.Customer.Core;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Services;
using ZentaTo.Customer.Core.ViewModel.Abstract.MainMenu;
using ZentaTo.Customer.Core.ViewModel.Auth;
using ZentaTo.Customer.Droid.Views;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Application = Android.App.Application;
using Debug = System.Diagnostics.Debug;
using Uri = Android.Net.Uri;

namespace ZentaTo.Customer.Droid.FCM
{
    /// <summary>
    /// Name fixes the Java class name registered in the manifest. The filter action is the one
    /// Firebase uses to deliver messages and new tokens to this service.
    /// </summary>
    [Service(Name = "zentaTo_Android.ZentaTo_Android.MyFirebaseMessagingService")]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class MyFirebaseMessagingService : FirebaseMessagingService
    {
        private const string Tag = "MyFirebaseMessagingService";

        // Every notification is posted to this channel. On API 26 and above, the channel's own
        // settings supply sound, vibration and lights.
        private readonly string CHANNEL_ID = "zentato2";

        public MyFirebaseMessagingService() { }

        public MyFirebaseMessagingService(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer) { }

        // Blocks the calling thread until the registration work has finished.
        public override void OnNewToken(string token)
        {
            SendRegistrationToServerAsync(token).Wait();
        }

        private async Task SendRegistrationToServerAsync(string token)
        {
            try
            {
                // Interpolating the enum gives its name, producing a topic such as all-Android.
                // The subscription is requested on every token refresh, before the country check,
                // so it happens even when no country is stored.
                var topic = $"all-{CustomerEnums.DeviceType.Android}";
                FirebaseMessaging.Instance.SubscribeToTopic(topic);
                // Zero means no country is stored. In that case nothing is sent to the server.
                if (Settings.Country != 0)
                {
                    // MvvmCross setup is completed before the database and helper calls below,
                    // because Firebase can start this service without any activity having run
                    // first.
                    var setupSingleton = MvxAndroidSetupSingleton.EnsureSingletonAvailable(this);
                    setupSingleton.EnsureInitialized();

                    string countryCode = string.Empty;
                    Core.Services.Database.RealmDatabaseServices.Instance.Execute(realm =>
                    {
                        // First throws when no region has the stored Id. The catch below logs that
                        // as a non-fatal exception, and nothing is sent.
                        var country = realm.All<ZentaTo.Customer.Core.Model.Database.RegionDbRealm>()
                            .Where(x => x.Id == Settings.Country).First();

                        if (!(country is null))
                        {
                            countryCode = country.Prefix.ToString();
                        }
                    });
                    // The upload runs only when a non-empty prefix was found. The prefix is the
                    // value passed to the helper.
                    if (!string.IsNullOrEmpty(countryCode))
                    {
                        await Core.Helpers.GeneralHelper.SendFcmTokenAsync(countryCode);
                    }
                }
            }
            catch (Exception ex)
            {
                // TryResolve leaves crashServices null when no implementation is registered, and
                // the null-conditional call then skips logging.
                Mvx.IoCProvider.TryResolve(out ICrashServices crashServices);
                crashServices?.LogNoFatalException(ex, "Al suscribirse a los temas de firebase");
            }
        }

        public override void OnDeletedMessages()
        {
            base.OnDeletedMessages();
        }

        public override void OnMessageSent(string msgId)
        {
            base.OnMessageSent(msgId);
        }

        public override void OnSendError(string msgId, Java.Lang.Exception exception)
        {
            base.OnSendError(msgId, exception);
        }

        public override void OnMessageReceived(RemoteMessage message)
        {

            // Copying with OrdinalIgnoreCase lets every lookup below match keys in any casing, so
            // notificationtype and NotificationType are the same key.
            var extraData = new Dictionary<string, string>(message.Data, StringComparer.OrdinalIgnoreCase);

            var tuple = GetTitleMessage(message, extraData);

            // A missing key leaves type null, and Convert.ToInt32(null) returns 0, which lands in
            // the default branch. A non-numeric value throws FormatException out of this method.
            extraData.TryGetValue("NotificationType", out var type);

            var notificationType = Convert.ToInt32(type);

            // Initialized before the switch because every notification helper resolves services
            // through Mvx.IoCProvider.
            var setupSingleton = MvxAndroidSetupSingleton.EnsureSingletonAvailable(this);
            setupSingleton.EnsureInitialized();

            switch (notificationType)
            {
                //NotificationType.Send
                case 1:
                    extraData.TryGetValue("TransactionId", out var id);
                    extraData.TryGetValue("Name", out var name);
                    extraData.TryGetValue("Amount", out var amount);
                    extraData.TryGetValue("Id", out var ptId);
                    extraData.TryGetValue("TransactionType", out var typeTransaction);
                    extraData.TryGetValue("MyId", out var myId);
                    extraData.TryGetValue("TransactionParentId", out var transactionParentId);

                    // A missing parent id is treated as parent 0.
                    if (transactionParentId == null)
                    {
                        transactionParentId = "0";
                    }

                    extraData.TryGetValue("Currency", out var currency);
                    extraData.TryGetValue("Symbol", out var symbol);
                    extraData.TryGetValue("Date", out var date);
                    extraData.TryGetValue("Image", out var image);
                    extraData.TryGetValue("Test", out var testFlag);
                    extraData.TryGetValue("catImage", out var catImage);
                    extraData.TryGetValue("textColor", out var textColor);

                    // TryParse accepts true or false in any casing. A missing flag or any other
                    // text leaves isTest false.
                    _ = bool.TryParse(testFlag, out bool isTest);

                    var transactionNotification = PushNotificationManager.Instance.Transaction(name,
                                                                                                Convert.ToInt64(amount), Convert.ToInt64(id),
                                                                                                Convert.ToInt32(ptId), Convert.ToInt32(typeTransaction), Convert.ToInt64(transactionParentId),
                                                                                                currency, date, image, catImage, textColor, isTest, symbol);

                    // The manager may return null, and then no notification is shown.
                    if (transactionNotification != null)
                    {
                        NotificationTransaction(transactionNotification);
                    }
                    break;
                // NotificationType.Confirmation
                case 2:
                    extraData.TryGetValue("MyId", out myId);
                    extraData.TryGetValue("Name", out name);
                    extraData.TryGetValue("Amount", out amount);
                    extraData.TryGetValue("TransactionId", out id);
                    extraData.TryGetValue("TransactionType", out typeTransaction);
                    // This branch reads the parent id from the ParentId key, not from
                    // TransactionParentId as the first branch does.
                    extraData.TryGetValue("ParentId", out transactionParentId);
                    extraData.TryGetValue("Currency", out currency);
                    extraData.TryGetValue("Symbol", out symbol);
                    extraData.TryGetValue("StatusId", out var statusId);
                    extraData.TryGetValue("Date", out date);
                    extraData.TryGetValue("Image", out image);
                    extraData.TryGetValue("Multiple", out var isConfirm);
                    extraData.TryGetValue("CardId", out var cardId);
                    extraData.TryGetValue("CardType", out var cardType);
                    extraData.TryGetValue("Balance", out var balance);

                    // Each TryParse falls back to false or 0 on a missing or malformed value, so a
                    // bad Balance becomes 0 instead of an error.
                    _ = bool.TryParse(isConfirm, out bool isConfirmed);
                    _ = int.TryParse(cardId, out int notifCardId);
                    _ = int.TryParse(cardType, out int notifCardType);
                    _ = int.TryParse(balance, out int notifBalance);

                    // Amount is parsed with the invariant culture. A card balance is attached only
                    // when CardId parses to a non-zero value. For example, CardId "12", CardType
                    // "3" and Balance "500" give Id 12, Type 3 and Balance 500, while a missing
                    // CardId gives 0 and passes null.
                    var confirmationNotification = PushNotificationManager.Instance
                        .TransactionConfirmation(name, Convert.ToInt64(amount, CultureInfo.InvariantCulture), Convert.ToInt64(id),
                            Convert.ToInt32(typeTransaction),
                            Convert.ToInt32(statusId),
                            Convert.ToInt64(transactionParentId),
                            currency, date, image, isConfirmed,
                            notifCardId == 0 ? null : new CardBalanceNotification()
                            {
                                Id = notifCardId,
                                Type = notifCardType,
                                Balance = notifBalance,
                            },
                            symbol
                            );

                    if (confirmationNotification != null)
                    {
                        NotificationConfirmation(confirmationNotification);
                    }
                    break;
                //NotificationType.Cancel
                case 9:
                    extraData.TryGetValue("CardId", out var eCardId);
                    extraData.TryGetValue("Pan", out var pan);
                    extraData.TryGetValue("StatusId", out var eStatusId);

                    // StatusId goes through Convert.ToInt32, so a missing value becomes 0 and a
                    // non-numeric one throws.
                    var cardNotification = PushNotificationManager.Instance.Card(statusId: Convert.ToInt32(eStatusId), pan);

                    if (cardNotification != null)
                    {
                        NotificationCard(cardNotification);
                    }
                    break;
                case 14:
                    extraData.TryGetValue("MyId", out myId);
                    extraData.TryGetValue("Name", out name);
                    extraData.TryGetValue("Amount", out amount);
                    extraData.TryGetValue("TransactionId", out id);
                    extraData.TryGetValue("Id", out ptId);
                    extraData.TryGetValue("TransactionType", out typeTransaction);
                    extraData.TryGetValue("Currency", out currency);
                    extraData.TryGetValue("Symbol", out symbol);
                    extraData.TryGetValue("Date", out date);
                    // Cards is passed on as the raw string from the payload.
                    extraData.TryGetValue("Cards", out var cards);
                    extraData.TryGetValue("Image", out image);

                    var transactionNotificationP2p = PushNotificationManager.Instance.TransactionP2p(name,
                                                                                                Convert.ToInt64(amount, CultureInfo.InvariantCulture), Convert.ToInt64(id),
                                                                                                Convert.ToInt32(ptId), currency, cards, Convert.ToInt32(typeTransaction), date, image, symbol);

                    if (transactionNotificationP2p != null)
                    {
                        NotificationTransactionP2P(transactionNotificationP2p);
                    }
                    break;
                case 15:
                    extraData.TryGetValue("MyId", out myId);
                    extraData.TryGetValue("Name", out name);
                    extraData.TryGetValue("Amount", out amount);
                    extraData.TryGetValue("TransactionId", out id);
                    extraData.TryGetValue("TransactionType", out typeTransaction);
                    extraData.TryGetValue("StatusId", out statusId);
                    extraData.TryGetValue("userType", out var userType);
                    extraData.TryGetValue("Currency", out currency);
                    extraData.TryGetValue("Symbol", out symbol);
                    extraData.TryGetValue("Image", out image);

                    // The ids here use Convert, so a missing value becomes 0 and a non-numeric one
                    // throws before any notification is built.
                    var p2pConfirmationNotification = PushNotificationManager.Instance
                        .TransactionConfirmationP2p(name, Convert.ToInt64(amount), Convert.ToInt64(id),
                            Convert.ToInt32(typeTransaction),
                            Convert.ToInt32(statusId), Convert.ToInt32(userType), currency,
                            image, symbol);

                    if (p2pConfirmationNotification != null)
                    {
                        NotificationConfirmationP2P(p2pConfirmationNotification);
                    }
                    break;
                case 16:
                    extraData.TryGetValue("CardId", out cardId);
                    extraData.TryGetValue("Balance", out balance);
                    extraData.TryGetValue("gift", out var isGift);

                    _ = int.TryParse(balance, out notifBalance);
                    _ = int.TryParse(cardId, out notifCardId);
                    _ = bool.TryParse(isGift, out bool gift);

                    // In this branch the title and message come from GetTitleMessage, not from the
                    // manager. walletId is fixed at 0 because this is a card update.
                    var eCardNotification = PushNotificationManager.Instance
                        .CardWalletUpdate(balance: notifBalance,
                            title: tuple.Item1, message: tuple.Item2, cardId: notifCardId,
                            walletId: 0, isGift: gift);

                    if (eCardNotification != null)
                    {
                        NotificationCard(eCardNotification);
                    }
                    break;
                // Digital Wallet To Digital Wallet
                case 17:
                    // Amount is read into balance, so a non-integer amount parses to 0.
                    extraData.TryGetValue("WalletId", out var walletId);
                    extraData.TryGetValue("Amount", out balance);
                    extraData.TryGetValue("Receiver", out var isReceiver);

                    _ = int.TryParse(balance, out notifBalance);
                    _ = bool.TryParse(isReceiver, out bool isReceive);

                    // Only the receiving side gets a notification. A sender message, or one with
                    // no Receiver flag, shows nothing.
                    if (isReceive)
                    {

                        var digitalCardNotification = PushNotificationManager.Instance
                            .CardWalletUpdate(balance: notifBalance,
                                title: tuple.Item1, message: tuple.Item2, cardId: 0,
                                walletId: walletId.ToInt(), isGift: false);

                        if (digitalCardNotification != null)
                        {
                            // Passing true copies the title and message into the intent extras for
                            // the screen that opens.
                            NotificationCard(digitalCardNotification, true);
                        }
                    }
                    break;
                // Default
                default:
                    // Unknown or missing types show the payload's title and body. The notification
                    // opens the main menu or the login screen.
                    SendDefaultNotification(tuple.Item1, tuple.Item2);
                    break;
            }
        }

        // Opens the main menu when signed in, otherwise the login screen, with title and message
        // added as extras. ClearTop closes any activities above an existing main menu, while
        // ClearTask clears the whole task before login opens. Every default notification uses id
        // -1, so a newer one replaces the one already shown.
        private void SendDefaultNotification(string title, string message)
        {
            var translator = Mvx.IoCProvider.Resolve<IMvxAndroidViewModelRequestTranslator>();

            MvxViewModelRequest request = Settings.IsAuthenticated()
                ? MvxViewModelRequest<MainMenuViewModel>.GetDefaultRequest()
                : MvxViewModelRequest<LoginViewModel>.GetDefaultRequest();

            var intent = translator.GetIntentFor(request);

            intent.PutExtra("title", title);
            intent.PutExtra("message", message);

            if (Settings.IsAuthenticated())
            {
                intent.SetFlags(ActivityFlags.ClearTop);
            }
            else
            {
                intent.SetFlags(ActivityFlags.ClearTask);
            }
            // Every pending intent in this service uses request code 0 with UpdateCurrent. A later
            // one for the same target activity therefore refreshes the extras of any earlier
            // pending intent that is still posted.
            var pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.UpdateCurrent);

            SendNotification(title, message, -1, pendingIntent, true);
        }

        // Starts from the notification payload's title and body, or empty strings when there is no
        // payload. Data keys title and body then override them, matched case-insensitively. For
        // example, payload title A plus data key Title = B gives B.
        private Tuple<string, string> GetTitleMessage(RemoteMessage message, Dictionary<string, string> extraData)
        {
            var title = message.GetNotification() == null ? string.Empty : message.GetNotification().Title;
            var msg = message.GetNotification() == null ? string.Empty : message.GetNotification().Body;

            if (extraData.ContainsKey("title"))
            {
                extraData.TryGetValue("title", out title);
            }
            if (extraData.ContainsKey("body"))
            {
                extraData.TryGetValue("body", out msg);
            }
            return new Tuple<string, string>(title, msg);
        }

        private void NotificationTransaction(TransactionNotification data)
        {
            PendingIntent pendingIntent = null;

            // A request for the login screen is swapped for the splash screen with a cleared task.
            // Any other target opens directly, with ClearTop closing activities above an existing
            // instance.
            if (data.Request.ViewModelType != typeof(LoginViewModel))
            {
                var translator = Mvx.IoCProvider.Resolve<IMvxAndroidViewModelRequestTranslator>();
                var intent = translator.GetIntentFor(data.Request);
                intent.SetFlags(ActivityFlags.ClearTop);
                pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.UpdateCurrent);
            }
            else
            {
                var intent = new Intent(this, typeof(SplashScreen));
                intent.SetFlags(ActivityFlags.ClearTask);
                pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.UpdateCurrent);
            }

            // Info is passed both as the content info and as the expanded summary.
            SendNotification(data.Title, data.Message, data.NotificationId, pendingIntent, true, data.Info, data.Info, data.Image);
        }

        private void NotificationConfirmation(TransactionNotification data)
        {
            var translator = Mvx.IoCProvider.Resolve<IMvxAndroidViewModelRequestTranslator>();

            var intent = translator.GetIntentFor(data.Request);

            // NewTask together with the TaskStackBuilder rebuilds the target's declared parent
            // activities beneath it. Back from the opened screen then goes to its parent instead
            // of leaving the app.
            intent.SetFlags(ActivityFlags.NewTask);
            var stackBuilder = AndroidX.Core.App.TaskStackBuilder.Create(this);
            stackBuilder.AddNextIntentWithParentStack(intent);
            var pendingIntent = stackBuilder.GetPendingIntent(0, (int)PendingIntentFlags.UpdateCurrent);

            SendNotification(data.Title, data.Message, data.NotificationId, pendingIntent, true, data.Info, data.Info, data.Image);
        }

        private void NotificationCard(BaseNotification data, bool transfer = false)
        {
            var translator = Mvx.IoCProvider.Resolve<IMvxAndroidViewModelRequestTranslator>();

            var intent = translator.GetIntentFor(data.Request);

            // Same launch rule as the other helpers: ClearTop for normal screens, a cleared task
            // when the request leads to login.
            if (data.Request.ViewModelType != typeof(LoginViewModel))
            {
                intent.SetFlags(ActivityFlags.ClearTop);
            }
            else
            {
                intent.SetFlags(ActivityFlags.ClearTask);
            }

            if (transfer)
            {
                intent.PutExtra("title", data.Title);
                intent.PutExtra("message", data.Message);
            }

            var pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.UpdateCurrent);

            SendNotification(data.Title, data.Message, data.NotificationId, pendingIntent, true);
        }

        private void NotificationTransactionP2P(TransactionNotification data)
        {
            var translator = Mvx.IoCProvider.Resolve<IMvxAndroidViewModelRequestTranslator>();

            var intent = translator.GetIntentFor(data.Request);

            if (data.Request.ViewModelType != typeof(LoginViewModel))
            {
                intent.SetFlags(ActivityFlags.ClearTop);
            }
            else
            {
                intent.SetFlags(ActivityFlags.ClearTask);
            }

            var pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.UpdateCurrent);

            SendNotification(data.Title, data.Message, data.NotificationId, pendingIntent, true, data.Info, data.Info, data.Image);
        }

        private void NotificationConfirmationP2P(TransactionNotification data)
        {
            var translator = Mvx.IoCProvider.Resolve<IMvxAndroidViewModelRequestTranslator>();

            var intent = translator.GetIntentFor(data.Request);

            intent.SetFlags(ActivityFlags.NewTask);
            var stackBuilder = AndroidX.Core.App.TaskStackBuilder.Create(this);
            stackBuilder.AddNextIntentWithParentStack(intent);
            var pendingIntent = stackBuilder.GetPendingIntent(0, (int)PendingIntentFlags.UpdateCurrent);

            SendNotification(data.Title, data.Message, data.NotificationId, pendingIntent, true, data.Info, data.Info, data.Image);
        }

        // Returns without posting when the title or message is null or empty. Posting with an id
        // that is already shown replaces that notification.
        void SendNotification(string title, string message = null, int notificationId = 0, PendingIntent intent = null,
                                bool bigText = false, string info = null, string summary = null, string image = "")
        {
            if (string.IsNullOrEmpty(title) || string.IsNullOrEmpty(message))
            {
                return;
            }

            var packageName = Application.Context.PackageName;

            var color = new Color(255, 145, 0);

            var notificationBuilder = new NotificationCompat.Builder(this, CHANNEL_ID)
                .SetSmallIcon(Resource.Drawable.statusbar_icon)
                .SetColor((int)color)
                .SetContentTitle(title)
                .SetContentText(message)
                .SetAutoCancel(true)
                .SetContentIntent(intent);

            // Below API 26, sound, vibration and lights are set on each notification. The
            // vibration pattern starts with a 0 ms delay and then alternates on and off durations
            // in milliseconds. The light blinks 500 ms on and 3000 ms off.
            if ((int)Android.OS.Build.VERSION.SdkInt < 26)
            {
                notificationBuilder.SetSound(Uri.Parse($"android.resource://{packageName}/{Resource.Raw.notification}"))
                            .SetVibrate(new long[] { 0, 500, 200, 500, 200, 400, 200, 400 })
                            .SetLights((int)new Color(255, 102, 0), 500, 3000);

            }

            // Big-text style lets the full message show when the notification is expanded.
            if (bigText)
            {
                var bigTextStyle = new NotificationCompat.BigTextStyle();
                bigTextStyle.BigText(message);
                notificationBuilder.SetStyle(bigTextStyle);

                if (!string.IsNullOrEmpty(summary)) // Valor que se muestra en el modo expandido
                {
                    bigTextStyle.SetSummaryText(summary);
                }
            }

            if (!string.IsNullOrWhiteSpace(image))
            {
                // The format uses only argument 0 (the image name) and argument 1 (36). The result
                // is a path with a w36 width segment, followed by the image name as the last
                // segment.
                string url = string.Format("https://images.example/image-original-w{1}/{0}", image, 36, 36);

                // The download runs synchronously on this thread with a 2000 ms timeout. A failed
                // or undecodable download gives null, and the notification is then posted without
                // a large icon.
                var bitmap = DownloadImageAsync(url);

                if (bitmap != null)
                {
                    notificationBuilder.SetLargeIcon(bitmap);
                }
            }

            if (!string.IsNullOrEmpty(info))
            {
                notificationBuilder.SetContentInfo(info);
            }

            var notificationManager = NotificationManagerCompat.From(this);

            if (notificationManager == null)
            {
                return;
            }

            // Resolve throws when INotificationServices is not registered, and in that case
            // nothing is posted.
            Mvx.IoCProvider.Resolve<INotificationServices>().RegisterNotificationId(notificationId);

            notificationManager.Notify(notificationId, notificationBuilder.Build());
        }

        // Runs synchronously: it downloads the bytes and decodes them with BitmapFactory, which
        // returns null for data it cannot decode. Any exception is caught and also returns null.
        private Bitmap DownloadImageAsync(string url)
        {
            try
            {
                int milisegundos = 2000;
                using (MyWebClient web = new MyWebClient(milisegundos))
                {
                    byte[] data = web.DownloadData(url);
                    using (MemoryStream stream = new MemoryStream(data))
                    {
                        return BitmapFactory.DecodeStream(stream);
                    }
                }
            }
            catch
            {
                return null;
            }
        }
    }

    /// <summary>
    /// A WebClient whose requests time out after the number of milliseconds given to the
    /// constructor. The 15000 initializer is always overwritten, because the only constructor takes
    /// a value.
    /// </summary>
    public class MyWebClient : WebClient
    {
        private int _timeout = 15000;
        public MyWebClient(int timeout)
            : base()
        {
            _timeout = timeout;
        }
        protected override WebRequest GetWebRequest(System.Uri uri)
        {
            WebRequest w = base.GetWebRequest(uri);
            // Set on each request WebClient creates, so the timeout also covers DownloadData
            // calls.
            w.Timeout = _timeout;
            return w;
        }
    }
}

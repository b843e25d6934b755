// Stand-in for Google Play services (Xamarin.GooglePlayServices.Base/Basement/Auth.Api.Phone, not served for
// net10.0): the availability check (the console device always has Play services) and the SMS Retriever. The retriever
// listens for five minutes after StartSmsRetriever; the device hands it an incoming SMS with SmsRetriever.DeliverSms,
// which broadcasts SMS_RETRIEVED (status + message extras) to the app's receivers, as Play services does.
using System;
using Android.Content;
using Android.Gms.Common.Apis;
using Android.Gms.Tasks;
using Android.OS;

namespace Android.Gms.Common
{
    public class ConnectionResult : Java.Lang.Object
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;

        public bool IsUserResolvableError(int errorCode) => errorCode != ConnectionResult.Success;
    }
}

namespace Android.Gms.Common.Apis
{
    public class CommonStatusCodes : Java.Lang.Object
    {
        public const int Success = 0;
        public const int Timeout = 15;
    }

    public class Statuses : Java.Lang.Object, IParcelable
    {
        public Statuses(int statusCode)
        {
            StatusCode = statusCode;
        }

        public int StatusCode { get; }
        public bool IsSuccess => StatusCode == CommonStatusCodes.Success;
    }
}

namespace Android.Gms.Auth.Api.Phone
{
    public static class SmsRetriever
    {
        public const string SmsRetrievedAction = "com.google.android.gms.auth.api.phone.SMS_RETRIEVED";
        public const string ExtraStatus = "com.google.android.gms.auth.api.phone.EXTRA_STATUS";
        public const string ExtraSmsMessage = "com.google.android.gms.auth.api.phone.EXTRA_SMS_MESSAGE";

        static readonly TimeSpan Window = TimeSpan.FromMinutes(5);
        static DateTime? _listeningSince;

        public static SmsRetrieverClient GetClient(Context context) => new SmsRetrieverClient(context);

        // True while a started retriever waits for its SMS.
        public static bool IsListening => _listeningSince is DateTime since && DateTime.UtcNow - since < Window;

        internal static void Listen() => _listeningSince = DateTime.UtcNow;

        // For the device: an SMS arrives. It reaches the app only while the retriever listens (one message per start);
        // false when nothing listened.
        public static bool DeliverSms(string message)
        {
            if (!IsListening)
            {
                return false;
            }
            _listeningSince = null;
            var intent = new Intent(SmsRetrievedAction);
            intent.PutExtra(ExtraStatus, new Statuses(CommonStatusCodes.Success));
            intent.PutExtra(ExtraSmsMessage, message);
            Android.App.Application.Context.SendBroadcast(intent);
            return true;
        }
    }

    public class SmsRetrieverClient : Java.Lang.Object
    {
        internal SmsRetrieverClient(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public Task StartSmsRetriever()
        {
            SmsRetriever.Listen();
            return Task.FromResult(null);
        }
    }
}

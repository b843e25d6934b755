/*
 * Receives SMS Retriever broadcasts and turns the message text into a four-digit code, which is
 * published through the MvvmCross messenger as an SmsMessenger. The Permission attribute restricts
 * senders to holders of the Play services SMS send permission. Only broadcasts with the retrieved
 * action, a bundle and a Success status are processed; every other case returns without
 * publishing.
 */
using Android.App;
using Android.Content;
using Android.Gms.Auth.Api.Phone;
using Android.OS;
using MvvmCross.Plugin.Messenger;
using ZentaTo.Customer.Core.Model.Messenger;
using MvvmCross;
using System.Text.RegularExpressions;

namespace ZentaTo.Customer.Droid.Services.Sms
{
    [BroadcastReceiver(Enabled = true, Permission = "com.google.android.gms.auth.api.phone.permission.SEND")]
    [IntentFilter(new[] { SmsRetriever.SmsRetrievedAction })]
    public class SMSBroadcastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.Action != SmsRetriever.SmsRetrievedAction)
            {
                return;
            }

            var bundle = intent.Extras;

            if (bundle == null)
            {
                return;
            }

            // Only CommonStatusCodes.Success is handled. Other statuses, such as a retriever
            // timeout, are dropped.
            var status = (Android.Gms.Common.Apis.Statuses)bundle.Get(SmsRetriever.ExtraStatus);
            string message;
            switch (status.StatusCode)
            {
                case Android.Gms.Common.Apis.CommonStatusCodes.Success:
                    message = (string)bundle.Get(SmsRetriever.ExtraSmsMessage);
                    SendResult(message);
                    break;
            }
        }

        private void SendResult(string message)
        {
            if (string.IsNullOrEmpty(message))
                return;

            // Every occurrence of the "<#> " prefix is removed before the code is searched for.
            message = message.Replace("<#> ", "");

            if (string.IsNullOrEmpty(message))
                return;

            // The pattern takes the first four consecutive digits anywhere in the text. "Your code
            // is 123456" yields "1234", and a message without four digits in a row publishes
            // nothing.
            Regex rgx = new Regex("\\d{4}");

            var result = rgx.Match(message);

            if(result != null)
            {
                if (result.Success)
                {
                    // TryResolve avoids an exception when no messenger is registered; in that case
                    // the code is dropped.
                    var found = Mvx.IoCProvider.TryResolve<IMvxMessenger>(out IMvxMessenger messenger);
                    if (found && this != null && messenger != null)
                        messenger.Publish(new SmsMessenger(this, result?.Value));
                }
            }
        }
    }
}

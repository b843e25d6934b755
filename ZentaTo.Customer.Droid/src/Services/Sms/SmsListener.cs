/*
 * Starts the Play services SMS Retriever on the application context, so that SMSBroadcastReceiver
 * can receive the next matching message. Success is ignored and failure is logged as a non-fatal
 * exception.
 */
using Android.Content;
using Android.Gms.Auth.Api.Phone;
using Android.Gms.Tasks;
using Firebase.Messaging;
using Java.Lang;
using MvvmCross;
using MvvmCross.Platforms.Android;
using ZentaTo.Customer.Core.Services;
using System;

namespace ZentaTo.Customer.Droid.Services.Sms
{
    public class SmsListener
    {
        public void StartListener()
        {
            var context = Mvx.IoCProvider.Resolve<IMvxAndroidGlobals>().ApplicationContext;

            var client = SmsRetriever.GetClient(context);
            client.StartSmsRetriever();

            // StartSmsRetriever is called twice, and only the task from this second call has
            // listeners attached.
            var task = client.StartSmsRetriever();
            var success = new SuccessListener();
            task.AddOnSuccessListener(success).AddOnFailureListener(success);
        }

        private class SuccessListener : Java.Lang.Object, IOnSuccessListener, IOnFailureListener
        {
            public void OnSuccess(Java.Lang.Object result)
            {
            }

            public void OnFailure(Java.Lang.Exception e)
            {
                Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(e);
            }
        }
    }
}

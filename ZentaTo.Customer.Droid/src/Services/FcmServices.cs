/*
 * Retrieves the Firebase instance ID token as a .NET Task by bridging Firebase's success and
 * failure callbacks to a TaskCompletionSource. Topic subscription refreshes each topic and then
 * returns that token. A failure is logged to the crash service and resolves to an empty string, so
 * callers never see a faulted task.
 */
using Firebase.Iid;
using ZentaTo.Customer.Core.Services;
using System;
using System.Threading.Tasks;
using Android.Gms.Tasks;
using Firebase.Messaging;
using Java.Lang;
using MvvmCross;

namespace ZentaTo.Customer.Droid.Services
{
    public class FcmServices : IFcmServices
    {
        public Task<string> FcmToken()
        {
            var tcs = new TaskCompletionSource<string>();

            var success = new SuccessListener(tcs);
            // The same listener object handles both outcomes, and whichever fires first settles
            // the task.
            FirebaseInstanceId.Instance.GetInstanceId().AddOnSuccessListener(success).AddOnFailureListener(success);
            return tcs.Task;
        }

        public async Task<string> SuscribeToTopics(string[] topics)
        {
            foreach (var topic in topics)
            {
                // Each topic is unsubscribed and then subscribed again. These calls are not
                // awaited, so the token request starts right after they are queued.
                FirebaseMessaging.Instance.UnsubscribeFromTopic(topic);
                FirebaseMessaging.Instance.SubscribeToTopic(topic);
            }
            
           return await FcmToken();
        }

        private class SuccessListener : Java.Lang.Object, IOnSuccessListener, IOnFailureListener
        {
            private readonly TaskCompletionSource<string> _tcs;

            public SuccessListener(TaskCompletionSource<string> tcs)
            {
                _tcs = tcs;
            }

            public void OnSuccess(Java.Lang.Object result)
            {
                var token = string.Empty;
                try
                {
                    // The token is read by calling getToken reflectively on the result object. Any
                    // failure in that call leaves the empty string.
                    var getToden = result.Class.GetMethod("getToken", new Class[0]);
                    token = getToden.Invoke(result).ToString();
                }
                catch
                {
                    //ignored
                }

                // TrySetResult ignores a second completion instead of throwing.
                _tcs.TrySetResult(token);
            }

            public void OnFailure(Java.Lang.Exception e)
            {
                Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(e);
                _tcs.TrySetResult(string.Empty);
            }
        }
    }
}

/*
 * Provides card scanning, barcode scanning and Firebase dynamic link resolution on Android.
 * ScanCardNumber allows only one pending scan, held in _completionSource and swapped atomically
 * with Interlocked. It launches ScanActivity and completes from that activity's static CardScanned
 * event. ScanCode runs the ZXing scanner with a custom overlay, and ConvertToDirectLinkFirebase
 * turns a dynamic link into its query string through DynamicLinkTaskListener.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Gms.Auth.Api.Phone;
using Android.Gms.Tasks;
using Android.Net;
using Android.Views;
using Firebase.DynamicLinks;
using Java.Lang;
using ZentaTo.Customer.Core.Model.Messenger;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using ZentaTo.Customer.Core.Model.Navigation;
using ZentaTo.Customer.Droid.CustomControls;
using ZXing.Mobile;
using ZentaTo.Customer.Droid.CustomControls.QrScanner;
using Plugin.CurrentActivity;
using ZentaTo.Customer.Core.Helpers;
using Activity = Android.App.Activity;
using ZentaTo.Customer.Core.Services;
using Task = System.Threading.Tasks.Task;
using Uri = Android.Net.Uri;

namespace ZentaTo.Customer.Droid.Services
{
    public class ScanServices : IScanServices
    {
        private int _requestId;
        private TaskCompletionSource<ScanCardModel> _completionSource;
       
        /// <summary>
        /// Returns the current value and then advances it, wrapping to 0 instead of overflowing.
        /// When _requestId is int.MaxValue, this call returns int.MaxValue and the next call
        /// returns 0.
        /// </summary>
        private int GetRequestId()
        {
            var id = _requestId;

            if (_requestId == int.MaxValue)
            {
                _requestId = 0;
            }
            else
            {
                _requestId++;
            }

            return id;
        }

        public Task<ScanCardModel> ScanCardNumber()
        {
            // The handler unsubscribes itself first, so one CardScanned event completes at most
            // one request. Exchange also clears the slot, which lets a new scan start.
            void handler(object s, ScannedCardEventArgs o)
            {
                ScanActivity.CardScanned -= handler;
                var pending = Interlocked.Exchange(ref _completionSource, null);

                // A missing scan result or an empty card number completes the request with null
                // rather than a partial model.
                if (o.ScanCardData == null || string.IsNullOrEmpty(o.ScanCardData.CardNumber))
                {
                    pending.TrySetResult(null);
                    return;
                }

                pending.TrySetResult(o.ScanCardData);
            }

            var requestId = GetRequestId();
            
            // The request id is passed as the task's AsyncState.
            var tcs = new TaskCompletionSource<ScanCardModel>(requestId);

            // The new source is stored only if the slot is empty. While another scan is pending,
            // the caller gets null immediately.
            if (Interlocked.CompareExchange(ref _completionSource, tcs, null) != null)
            {
                return Task.FromResult<ScanCardModel>(null);
            }

            var currentActivity = CrossCurrentActivity.Current?.Activity;
            
            if (currentActivity == null)
            {
                // The slot is cleared only if it still holds this request's source, so another
                // request stored in the meantime is left alone.
                Interlocked.CompareExchange(ref _completionSource, null, tcs);
                return Task.FromResult<ScanCardModel>(null);
            }

            currentActivity.StartActivity(typeof(ScanActivity));
            ScanActivity.CardScanned += handler;
            return _completionSource.Task;
        }


        public async Task<string> ScanCode(string bottomText, string topText)
        {
            var currentActivity = CrossCurrentActivity.Current?.Activity;
            if (currentActivity == null)
            {
                return string.Empty;
            }

            MobileBarcodeScanner.Initialize(currentActivity.Application);

            var customOverlay = new ZentaToCustomOverlay(currentActivity)
            {
                TopText = currentActivity.GetString(Resource.String.ScanTopText),
                BottomText = currentActivity.GetString(Resource.String.ScanBottomText)
            };

            var scanner = new MobileBarcodeScanner
            {
                UseCustomOverlay = true,
                CustomOverlay = customOverlay
            };
            // A null result, for example when the user cancels, yields an empty string. A
            // successful scan waits one second before returning its text.
            var result = await scanner.Scan();

            if (result != null)
            {
                await Task.Delay(TimeSpan.FromMilliseconds(1000));
                return result.Text;
            }

            return string.Empty;
        }

        public Task<string> ConvertToDirectLinkFirebase(string link)
        {
            var tcs = new TaskCompletionSource<string>();
            var uri = Uri.Parse(link);
            FirebaseDynamicLinks.Instance.GetDynamicLink(uri).AddOnCompleteListener(new DynamicLinkTaskListener(tcs));
            return tcs.Task;
        }

        public class DynamicLinkTaskListener : Java.Lang.Object, IOnCompleteListener
        {
            private TaskCompletionSource<string> _tcs;

            public DynamicLinkTaskListener(TaskCompletionSource<string> tcs)
            {
                _tcs = tcs;
            }

            public void OnComplete(Android.Gms.Tasks.Task task)
            {
                var result = GetResult(task);
                // SetResult throws if the task is already settled, so each listener must serve
                // exactly one lookup.
                _tcs.SetResult(result);
            }

            /// <summary>
            /// On success with a link, the result is "?" followed by the link's query, so a query
            /// of code=AB12 becomes "?code=AB12". A success without a link gives null. A failure is
            /// logged with its exception when there is one, and also gives null.
            /// </summary>
            private string GetResult(Android.Gms.Tasks.Task task)
            {
                if (task.IsSuccessful && task.Result != null)
                {
                    var uri = ((PendingDynamicLinkData)task.Result).Link;
                    if (uri != null)
                    {
                        return $"?{uri.Query}";
                    }
                    else
                    {
                        return null;
                    }
                }

                if (task.Exception != null)
                {
                    Mvx.IoCProvider.Resolve<ICrashServices>().LogNoFatalException(task.Exception, "Al resolver el vínculo dinámico");
                }
                return null;
            }
        }
    }
}

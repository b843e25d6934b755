/*
 * Dialog-styled activity that runs 3-D Secure card authorization in an Auth3DSWebView and reports
 * the outcome through the static Tcs. The caller sets Tcs and then starts the activity with a JSON
 * model in the "parameter" extra. OnCreate sizes the window, deserializes the model and passes it
 * to the web view along with a MyAuthorization3DS callback. That callback completes Tcs with
 * either the transaction details or an error message and then closes the activity, while pressing
 * back completes it with null. Because TrySetResult is used, only the first outcome counts.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using Newtonsoft.Json;
using ZentaTo.Customer.Core.Model.Navigation;

namespace ZentaTo.Customer.Droid.CustomControls
{
    [Activity(
    Label = "",
    Theme = "@style/ThemeDialog", ExcludeFromRecents = true)]
    public class WebView3DSActivity : AppCompatActivity
    {
        /// <summary>
        /// Must be set before the activity starts; OnCreate hands its current value to the
        /// callback, so replacing it later does not affect an activity that already exists.
        /// </summary>
        internal static TaskCompletionSource<CardAuthorizationModel> Tcs { get; set; }

        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SupportRequestWindowFeature((int)WindowFeatures.NoTitle);
            var auth = new MyAuthorization3DS(this, Tcs);

            var displayMetrics = Resources.DisplayMetrics;
            // For example, a 1080 by 2340 pixel screen gives a window of 972 by 1989.
            var width = (int)(displayMetrics.WidthPixels * 0.90);
            var height = (int)(displayMetrics.HeightPixels * 0.85);

            SetContentView(Resource.Layout.activity3DS);
            Window.SetLayout(width, height);
            // Touching outside the dialog does not close it; back or an authorization callback
            // ends it.
            SetFinishOnTouchOutside(false);
            SupportActionBar?.Hide();

            var value = Intent.GetStringExtra("parameter");

            // Without a parameter nothing is loaded, and Tcs stays pending until back is pressed.
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            var tresDsModel = JsonConvert.DeserializeObject<TresDSModel>(value);

            var proBar = FindViewById<ProgressBar>(Resource.Id.webView3DSPb);
            var webView = FindViewById<Auth3DSWebView>(Resource.Id.webView3DS);

            webView.SetAuthorizationListener(auth, proBar);

            webView.Authorize(tresDsModel);

        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            // Null signals cancellation; TrySetResult does nothing if the web view already
            // delivered a result.
            Tcs?.TrySetResult(null);
        }
    }

    /// <summary>
    /// Callback given to the web view; it keeps the activity so it can read string resources and
    /// close it.
    /// </summary>
    public class MyAuthorization3DS : IAuthorization3DS
    {
        private readonly WebView3DSActivity _view;
        private readonly TaskCompletionSource<CardAuthorizationModel> _tcs;

        public MyAuthorization3DS(WebView3DSActivity webView3DSActivity, TaskCompletionSource<CardAuthorizationModel> tcs)
        {
            _view = webView3DSActivity;
            _tcs = tcs;
        }
        /// <summary>
        /// On success, id, transaction id and status are copied exactly as received.
        /// </summary>
        public void AuthorizationCompleted(int id, long txId, int status)
        {
            _tcs?.TrySetResult(new CardAuthorizationModel
            {
                Id = id,
                Status = status,
                TransactionId = txId
            });
            TerminateActivity();
        }

        public void AuthorizationWebPageLoadingError(int errorCode, string errorDescription, string source = null,
            string lineno = null, string colno = null, string error = null)
        {
            // Codes -8, -4, -2 and every other non-zero code replace the description with a string
            // resource; only 0 keeps the caller's text.
            switch (errorCode)
            {
                case -8:
                    errorDescription = _view.GetString(Resource.String.authentication_error);
                    break;
                case -4:
                case -2:
                    errorDescription = _view.GetString(Resource.String.connection_error);
                    break;
                case 0:
                    break;
                default:
                    errorDescription = _view.GetString(Resource.String.js_jsConstruction_error);
                    break;
            }

            // Details are appended without separators: source "a.js" and line "12" add
            // "source:a.jsline:12".
            if (!string.IsNullOrEmpty(source))
            {
                errorDescription += $"source:{source}";
            }

            if (!string.IsNullOrEmpty(lineno))
            {
                errorDescription += $"line:{lineno}";
            }

            if (!string.IsNullOrEmpty(colno))
            {
                errorDescription += $"col:{colno}";
            }

            if (!string.IsNullOrEmpty(error))
            {
                errorDescription += $"error:{error}";
            }

            _tcs?.TrySetResult(new CardAuthorizationModel
            {
                ErrorMessage = errorDescription
            });
            TerminateActivity();

        }

        public void AuthorizationWebPageLoadingProgressChanged(int progress)
        {
        }

        /// <summary>
        /// Finish is posted to the UI thread, so this method can be called from any thread.
        /// </summary>
        private void TerminateActivity()
        {
            _view.RunOnUiThread(() =>
            {
                _view.Finish();
            });
        }
    }
}

/*
 * Hosts a card authorization page in a WebView and connects it to native code. Authorize stores
 * the card data and loads its URL. The page script then calls the bridge object registered under
 * javaScriptNS, and OnPageLoad pushes the card fields back into the page through setAppData, but
 * only while the shown page has the same scheme, host and port as the stored URL. Completion and
 * error calls from the page, and main-frame load errors seen by CustomWebClient, all go to one
 * IAuthorization3DS listener. SetAuthorizationListener gives that listener to both this view and
 * its client.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Webkit;
using Android.Widget;
using AndroidX.AppCompat.App;
using Java.Interop;
using Newtonsoft.Json;
using System;
using Log = Android.Util.Log;

namespace ZentaTo.Customer.Droid.CustomControls
{
    public class Auth3DSWebView : WebView
    {
        /// <summary>
        /// Set only by Authorize. The bridge reads it when the page reports it has loaded, so
        /// Authorize must run before the page calls OnPageLoad, or that read throws.
        /// </summary>
        public ZentaTo.Customer.Core.Model.Navigation.TresDSModel CardData { get; private set; }
        private IAuthorization3DS _authorizationListener;

        /// <summary>
        /// The page uses this name as the global JavaScript object that holds the bridge methods.
        /// Renaming it breaks every call from the page side.
        /// </summary>
        private readonly string javaScriptNS = "interface";

        /// <summary>
        /// Created in InitUi, which every constructor runs. That is why SetAuthorizationListener
        /// can rely on it being present.
        /// </summary>
        private CustomWebClient _cwbc;

        public Auth3DSWebView(Context context) : base(context)
        {
            InitUi();
        }

        public Auth3DSWebView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            InitUi();
        }

        public Auth3DSWebView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            InitUi();
        }

        public Auth3DSWebView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            InitUi();
        }

        protected Auth3DSWebView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            InitUi();
        }

        /// <summary>
        /// Every constructor runs this, including the JNI handle constructor, so each instance gets
        /// the same settings, bridge and clients. JavaScript and DOM storage are enabled because
        /// the loaded page drives the flow through the bridge. Third-party cookies are accepted for
        /// this view only.
        /// </summary>
        public void InitUi()
        {
            var cookieManager = Android.Webkit.CookieManager.Instance;
            _cwbc = new CustomWebClient();

            cookieManager.SetAcceptThirdPartyCookies(this, true);

            this.Settings.JavaScriptEnabled = true;
            this.Settings.BuiltInZoomControls = true;
            this.Settings.DomStorageEnabled = true;

#pragma warning disable 0618
            if ((int)Android.OS.Build.VERSION.SdkInt >= 16)
            {
                this.Settings.AllowUniversalAccessFromFileURLs = true;
                this.Settings.AllowFileAccessFromFileURLs = true;
            }
#pragma warning restore 0618

            // Registered before any page loads, so the object already exists when the page script
            // first runs.
            this.AddJavascriptInterface(new MyJSInterface(this), javaScriptNS);
            this.SetWebViewClient(_cwbc);
            this.SetWebChromeClient(new CustomWebChromeClient());
        }

        /// <summary>
        /// Methods marked Export and JavascriptInterface can be called from page script. WebView
        /// runs them off the UI thread, which is why OnPageLoad switches back to the UI thread
        /// before it touches the view.
        /// </summary>
        private class MyJSInterface : Java.Lang.Object
        {
            private readonly Auth3DSWebView _auth3DSWebView;

            public MyJSInterface(Auth3DSWebView auth3DSWebView)
            {
                this._auth3DSWebView = auth3DSWebView;
            }

            [Export]
            [JavascriptInterface]
            public void OnPageLoad()
            {

                // Copies only the card fields the page uses and leaves out Url. They are
                // serialized to a JSON object literal that is spliced straight into the script
                // call.
                var json = new ZentaTo.Customer.Core.Model.Navigation.TresDSSendModel
                {
                    Password = _auth3DSWebView.CardData.Password,
                    VerificationCode = _auth3DSWebView.CardData.VerificationCode,
                    ExpirationMonth = _auth3DSWebView.CardData.ExpirationMonth,
                    ExpirationYear = _auth3DSWebView.CardData.ExpirationYear,
                    CardId = _auth3DSWebView.CardData.CardId,
                    CardNumber = _auth3DSWebView.CardData.CardNumber
                };

                // Serialized on the bridge thread. The view's Context must be an Activity, because
                // otherwise the cast chain yields null and the RunOnUiThread call throws.
                var serializedData = JsonConvert.SerializeObject(json);

                ((_auth3DSWebView.Context as AppCompatActivity) as Activity).RunOnUiThread(() =>
                {
                    // The URL is read on the UI thread from the page shown at that moment. If the
                    // view has moved to another origin, nothing is injected.
                    if (!IsSameOrigin(_auth3DSWebView.Url, _auth3DSWebView.CardData.Url))
                    {
                        return;
                    }
                    // Example: with CardNumber "1234" the script becomes javascript:
                    // setAppData({...,"CardNumber":"1234"}). The result callback is null, so the
                    // page's return value is discarded.
                    _auth3DSWebView.EvaluateJavascript("javascript: setAppData(" + serializedData + ")", null);
                });
            }

            [Export]
            [JavascriptInterface]
            public void OnComplete(int cardId, long transactionId, int cardStatusId)
            {
                _auth3DSWebView.CompleteAuthorization(cardId, transactionId, cardStatusId);
            }

            [Export]
            [JavascriptInterface]
            public void Error(string message, string source, string lineno, string colno, string error)
            {
                // Both page-reported error paths pass the fixed code -1000. CustomWebClient
                // instead passes the WebView's own error code, and both arrive through the same
                // listener method.
                _auth3DSWebView.OnProcessError(-1000, message, source, lineno, colno, error);
            }

            [Export]
            [JavascriptInterface]
            public void OnError(string message)
            {
                _auth3DSWebView.OnProcessError(-1000, message);
            }
        }

        /// <summary>
        /// Returns false when either URL is null or empty. Scheme and host are compared
        /// case-insensitively and the port exactly; path and query are ignored. Android's Uri
        /// reports -1 for an omitted port, so a URL without a port does not match the same URL
        /// written with an explicit default port.
        /// </summary>
        private static bool IsSameOrigin(string url, string expectedUrl)
        {
            if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(expectedUrl))
            {
                return false;
            }
            var current = Android.Net.Uri.Parse(url);
            var expected = Android.Net.Uri.Parse(expectedUrl);
            return string.Equals(current.Scheme, expected.Scheme, StringComparison.OrdinalIgnoreCase)
                && string.Equals(current.Host, expected.Host, StringComparison.OrdinalIgnoreCase)
                && current.Port == expected.Port;
        }

        /// <summary>
        /// CardData is stored before loading so it is ready when the page calls back.
        /// </summary>
        public void Authorize(ZentaTo.Customer.Core.Model.Navigation.TresDSModel data)
        {
            CardData = data;
            this.LoadUrl(data.Url);
        }

        public void CompleteAuthorization(int cardId, long transactionId, int cardStatusId)
        {
            // The listener is optional. With none set, completion and error reports are dropped.
            _authorizationListener?.AuthorizationCompleted(cardId, transactionId, cardStatusId);
        }

        public void OnProcessError(int errorCode, string errorDescription, string source = null, string lineno = null, string colno = null, string error = null)
        {
            _authorizationListener?.AuthorizationWebPageLoadingError(errorCode, errorDescription);
        }

        /// <summary>
        /// The WebViewClient gets the same listener, so load errors and page callbacks reach one
        /// receiver. pBar may be null; the client then just skips the progress bar updates.
        /// </summary>
        public void SetAuthorizationListener(IAuthorization3DS authorizationListener, ProgressBar pBar)
        {
            _authorizationListener = authorizationListener;
            _cwbc.SetData(authorizationListener, pBar);
        }

        public class CustomWebClient : WebViewClient
        {
            private IAuthorization3DS _authorizationListener;
            private ProgressBar _progressBar;

            public CustomWebClient() { }

            public void SetData(IAuthorization3DS authorizationListener, ProgressBar pBar)
            {
                _authorizationListener = authorizationListener;
                _progressBar = pBar;
            }

            public override void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
            {
                // Failures of subresources such as images or scripts are ignored. Only a failure
                // of the main document, or a call that comes with no request, reaches the
                // listener.
                if (request != null && !request.IsForMainFrame)
                {
                    return;
                }
                _authorizationListener?.AuthorizationWebPageLoadingError((int)error.ErrorCode, error.Description);
            }

            /// <summary>
            /// The progress bar is shown when a load starts and hidden once the new page's content
            /// is first drawn, not when OnPageFinished fires.
            /// </summary>
            public override void OnPageCommitVisible(WebView view, string url)
            {
                if (_progressBar != null)
                {
                    _progressBar.Visibility = Android.Views.ViewStates.Gone;
                }
                base.OnPageCommitVisible(view, url);
            }

            public override void OnPageStarted(WebView view, string url, Bitmap favicon)
            {
                if (_progressBar != null)
                {
                    _progressBar.Visibility = Android.Views.ViewStates.Visible;
                }
                base.OnPageStarted(view, url, favicon);
            }

            public override void OnPageFinished(WebView view, string url)
            {
                base.OnPageFinished(view, url);
            }
        }

        public class CustomWebChromeClient : WebChromeClient
        {
            public override bool OnJsAlert(WebView view, string url, string message, JsResult result)
            {
                return base.OnJsAlert(view, url, message, result);
            }

            public override bool OnJsConfirm(WebView view, string url, string message, JsResult result)
            {
                return base.OnJsConfirm(view, url, message, result);
            }

            /// <summary>
            /// Prompts are logged as warnings and then get the default handling. Alerts and
            /// confirms go straight to the base class.
            /// </summary>
            public override bool OnJsPrompt(WebView view, string url, string message, string defaultValue, JsPromptResult result)
            {
                Log.Warn(nameof(Auth3DSWebView), message);
                return base.OnJsPrompt(view, url, message, defaultValue, result);
            }
        }
    }
}

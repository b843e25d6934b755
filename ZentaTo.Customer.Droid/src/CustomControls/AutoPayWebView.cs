/*
 * Hosts an auto-pay web page in a WebView and connects its script to native code. Every
 * constructor runs InitUi, which turns on JavaScript and DOM storage, accepts third-party cookies
 * and installs the page and chrome clients. SetInterface must then be called with a listener and a
 * progress bar. It registers the bridge object that page script calls, and it gives the bar to the
 * page client, which shows it when a page starts and hides it once the page is visible or an error
 * is reported. onPageLoad sends a token to the listener and, when that succeeds, pushes the result
 * back into the page through window.setAppData.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.AppCompat.App;
using Java.Interop;
using Newtonsoft.Json;
using ZentaTo.Customer.Core.Helpers;
using ZentaTo.Customer.Core.Model.Navigation;

namespace ZentaTo.Customer.Droid.CustomControls
{
    public class AutoPayWebView : WebView
    {
        /// <summary>
        /// Created by InitUi, which every constructor runs, so SetInterface can call SetData on it
        /// without a null check.
        /// </summary>
        private CustomWebClient _cwbc;

        /// <summary>
        /// Name under which the bridge object appears to page script, so the page calls it as
        /// window.interface.onPageLoad(token) and so on.
        /// </summary>
        private readonly string javaScriptNS = "interface";


        public AutoPayWebView(Context context) : base(context)
        {
            InitUi();
        }

        public AutoPayWebView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            InitUi();
        }

        public AutoPayWebView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            InitUi();
        }

        public AutoPayWebView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            InitUi();
        }


        /// <summary>
        /// JNI constructor, used when the runtime wraps an existing Java instance; it runs InitUi
        /// as well.
        /// </summary>
        protected AutoPayWebView(nint javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            InitUi();
        }

        public void InitUi()
        {
            var cookieManager = CookieManager.Instance;
            _cwbc = new CustomWebClient();
            // Applies only to this WebView, and lets the hosted page keep cookies set by domains
            // other than its own.
            cookieManager.SetAcceptThirdPartyCookies(this, true);
            Settings.JavaScriptEnabled = true;
            Settings.BuiltInZoomControls = true;
            Settings.DomStorageEnabled = true;
            // These two setters first appeared at API level 16; both stop pages loaded from file
            // URLs from reading other files or cross-origin content.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 16)
            {
                Settings.AllowUniversalAccessFromFileURLs = false;
                Settings.AllowFileAccessFromFileURLs = false;
            }

            SetWebViewClient(_cwbc);
            SetWebChromeClient(new CustomWebChromeClient());
        }

        public void SetInterface(IAutoPayWeb listener, ProgressBar pBar)
        {
            // The page only sees a JavaScript interface after its next load, so call this before
            // loading the page.
            AddJavascriptInterface(new MyJSInterface(listener, this), javaScriptNS);
            _cwbc.SetData(pBar);
        }

        #region JavaScript Interface

        /// <summary>
        /// Script can call only the members marked Export and JavascriptInterface. WebView runs
        /// them on a background bridge thread rather than the UI thread, which is why onPageLoad
        /// posts back to the UI thread before it touches the view.
        /// </summary>
        private class MyJSInterface : Java.Lang.Object
        {
            private readonly IAutoPayWeb _autoPayListener;
            private AutoPayWebView _webView;

            public MyJSInterface(IAutoPayWeb autoPayListener, AutoPayWebView webView)
            {
                _autoPayListener = autoPayListener;
                _webView = webView;
            }

            [Export]
            [JavascriptInterface]
            public void onPageLoad(string token)
            {
                // Blocks the bridge thread until the listener finishes; the first tuple item
                // decides whether the page gets an answer, and the second is the string sent back.
                var (item1, item2) = _autoPayListener.OnPageLoadAsync(token).GetAwaiter().GetResult();
                if (!item1)
                {
                    return;
                }

                // The value is wrapped in d<string> and serialized, and the JSON text is spliced
                // unquoted into the script as the literal argument of setAppData.
                var data = new d<string>(item2);

                var json = JsonConvert.SerializeObject(data);
                // The view's context is taken to be an AppCompatActivity because
                // EvaluateJavascript has to run on the UI thread.
                var activity = _webView.Context as AppCompatActivity;

                activity.RunOnUiThread(() =>
                {
                    _webView.EvaluateJavascript($"javascript: window.setAppData({json})", null);
                });
            }

            [Export]
            [JavascriptInterface]
            public void onComplete(string productId, string amount, string reference, string currency, string token)
            {
                // Like the other callbacks, this waits synchronously; every value reaches the
                // listener as the string the page sent.
                _autoPayListener.OnCompleteAsync(productId, amount, reference, currency, token).GetAwaiter().GetResult();
            }

            [Export]
            [JavascriptInterface]
            public void onError(string message)
            {
                _autoPayListener.OnErrorAsync(message).GetAwaiter().GetResult();
            }

            [Export]
            [JavascriptInterface]
            public void logError(string message, string source, string lineno, string colno, string error)
            {
            }

            [Export]
            [JavascriptInterface]
            public void close()
            {
                _autoPayListener.CloseAsync().GetAwaiter().GetResult();
            }
        }

        #endregion

        #region Custom WebView

        /// <summary>
        /// Page client whose only job is the progress bar; until SetData supplies one, each
        /// override adds nothing to the base behaviour.
        /// </summary>
        public class CustomWebClient : WebViewClient
        {
            private ProgressBar _progressBar;


            public void SetData(ProgressBar pBar)
            {
                _progressBar = pBar;
            }

            /// <summary>
            /// WebView reports errors here for subresources as well as the main page, so the bar is
            /// hidden on any failed load.
            /// </summary>
            public override void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
            {
                if (_progressBar != null)
                {
                    _progressBar.Visibility = ViewStates.Gone;
                }
            }

            /// <summary>
            /// Fires once the new page is about to be drawn, which is earlier than OnPageFinished,
            /// so the bar goes away as soon as content is visible.
            /// </summary>
            public override void OnPageCommitVisible(WebView view, string url)
            {
                if (_progressBar != null)
                {
                    _progressBar.Visibility = ViewStates.Gone;
                }

                base.OnPageCommitVisible(view, url);
            }

            public override void OnPageStarted(WebView view, string url, Bitmap favicon)
            {
                if (_progressBar != null)
                {
                    _progressBar.Visibility = ViewStates.Visible;
                }

                base.OnPageStarted(view, url, favicon);
            }
            public override void OnPageFinished(WebView view, string url)
            {
                base.OnPageFinished(view, url);
            }
        }

        /// <summary>
        /// Alerts and confirms keep the default handling; prompt messages are logged under this
        /// view's name before the default runs.
        /// </summary>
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

            public override bool OnJsPrompt(WebView view, string url, string message, string defaultValue,
                JsPromptResult result)
            {
                Log.Warn(nameof(AutoPayWebView), message);

                return base.OnJsPrompt(view, url, message, defaultValue, result);
            }
        }

        #endregion
    }
}

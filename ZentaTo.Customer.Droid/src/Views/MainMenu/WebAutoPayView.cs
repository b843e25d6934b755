/*
 * Portrait screen, excluded from recents, that hosts an AutoPayWebView loading the view model's
 * Url. The view model and progress bar are handed to the web view before loading, and TimeoutAsync
 * is started afterwards. On destroy it detaches the view model and wipes the web view's history,
 * cache and form data before destroying it. AuthorizationWebPageLoadingError turns a web client
 * error code into a localised long toast.
 */
namespace ZentaTo.Customer.Droid.Views.MainMenu
{
    using Android.Runtime;
    using Android.Views.InputMethods;
    using ZentaTo.Customer.Core.ViewModel.MainMenu;
    using ZentaTo.Customer.Droid.CustomControls;
    using ZentaTo.Customer.Droid.Views.Abstract;
    using System;

    using Android.App;
    using Android.Content.PM;
    using Android.Graphics;
    using Android.OS;
    using Android.Webkit;
    using Android.Widget;
    using MvvmCross.Platforms.Android.Presenters.Attributes;
    using ZentaTo.Customer.Core.Helpers;

    [MvxActivityPresentation]
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, ExcludeFromRecents = true)]
    public class WebAutoPayView : BaseView<AutoPayWebViewModel>
    {
        private AutoPayWebView _myWebView;

        protected override int LayoutId => Resource.Layout.webViewHtmlLayout;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _myWebView = FindViewById<AutoPayWebView>(Resource.Id.webView);

            ProgressBar progressBar = FindViewById<ProgressBar>(Resource.Id.progressGPS);

            // SetInterface comes before LoadUrl, so the view model and progress bar are in place
            // before the first page starts loading.
            _myWebView.SetInterface(ViewModel, progressBar);
            _myWebView.LoadUrl(ViewModel.Url);

            // Not awaited; OnCreate returns while TimeoutAsync keeps running.
            this.ViewModel.TimeoutAsync();
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
        }

        protected override void OnDestroy()
        {
            this.ViewModel = null;

            try
            {
                _myWebView.ClearHistory();

                _myWebView.ClearCache(true);
                _myWebView.ClearFormData();
                // Loading about:blank replaces the current page before Destroy releases the web
                // view.
                _myWebView.LoadUrl("about:blank");
                _myWebView.Destroy();
                _myWebView?.Dispose();
                _myWebView = null;
            }
            catch (Exception)
            {
            }

            base.OnDestroy();
        }
        public void AuthorizationWebPageLoadingError(int errorCode, string errorDescription)
        {
            // Authentication and HostLookup share one message, Timeout gets its own and 0 keeps
            // the caller's description. Any other code gets the generic authProcessError text, so
            // a Timeout code shows authTimeout whatever description was passed in.
            switch (errorCode)
            {
                case (int)ClientError.Authentication:
                case (int)ClientError.HostLookup:
                    errorDescription = GetString(Resource.String.authHostLookup);
                    break;

                case (int)ClientError.Timeout:
                    errorDescription = GetString(Resource.String.authTimeout);
                    break;

                case 0:
                    break;

                default:
                    errorDescription = GetString(Resource.String.authProcessError);
                    break;
            }

            // Posted through RunOnUiThread so the toast can be shown no matter which thread
            // reports the error.
            RunOnUiThread(() => Toast.MakeText(this, errorDescription, ToastLength.Long).Show());
        }
    }
}

/*
 * Shows the terms page at the view model's Url in a WebView inside a swipe-refresh layout. The
 * spinner starts on and the nested client turns it off when a page finishes loading. Pulling to
 * refresh reloads the page. The back key steps back through web history before leaving the screen,
 * and on destroy the WebView is cleared and released.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using MvvmCross.DroidX;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ZentaTo.Customer.Core.ViewModel.Account;
using ZentaTo.Customer.Droid.Views.Abstract;

namespace ZentaTo.Customer.Droid.Views.ForgotPassword 
{
	[MvxActivityPresentation]
	[Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class TermsView : BaseView<TermsAndConditionsViewModel>
	{
		private WebView _webView;
		protected override int LayoutId { get{ return Resource.Layout.TermsView; } }

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			var sw = FindViewById<MvxSwipeRefreshLayout>(Resource.Id.sw);
			// Stays on until HelloWebViewClient.OnPageFinished clears it, since the client holds
			// this same layout.
			sw.Refreshing = true;

			_webView = FindViewById<WebView>(Resource.Id.webView);
			_webView.Settings.JavaScriptEnabled = true;
			_webView.Settings.SetPluginState(WebSettings.PluginState.On);
			_webView.SetWebViewClient(new HelloWebViewClient(sw));
			_webView.LoadUrl(this.ViewModel.Url);
			sw.Refresh += Sw_Refresh;
		}
			
		void Sw_Refresh(object sender, EventArgs e)
		{
			// The reload ends in OnPageFinished, which stops the pull-to-refresh spinner.
			_webView.Reload();
		}
		protected override void OnDestroy()
		{
			try
			{
				// Errors in this teardown are swallowed so that base.OnDestroy below still runs.
				_webView.ClearHistory();
				_webView.ClearCache(true);
				_webView.LoadUrl("about:blank");
				_webView.OnPause();
				_webView.RemoveAllViews();
				_webView.Destroy();
				_webView?.Dispose();
				_webView = null;
			}
			catch
			{
			}
			base.OnDestroy();
		}
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			// Returns true for every item. Home calls OnBackPressed, which does not pass through
			// OnKeyDown, so it leaves without stepping back through web history.
			base.OnOptionsItemSelected(item);
			var i = item.ItemId;
			if(i == Android.Resource.Id.Home)
			{
				OnBackPressed();
			}
			return true;
		}

		public override bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
			// With no web history this falls to base, which handles Back as usual.
			if (keyCode == Keycode.Back && _webView.CanGoBack())
			{
				_webView.GoBack();
				return true;
			}
			return base.OnKeyDown(keyCode, e);
        }

		public class HelloWebViewClient : WebViewClient
		{
			private AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout sw;
			public HelloWebViewClient(AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout sw)
			{
				this.sw = sw;
			}
			public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
			{
				// Links open in this WebView rather than in another app.
				view.LoadUrl(request.Url.ToString());
				return false;
			}

			public override void OnPageFinished(Android.Webkit.WebView view, string url)
			{
				try
				{
					// Runs after each finished load, including reloads and followed links.
					sw.Refreshing = false;
				}
				catch { }
			}
		}
	}
}

/*
 * Android WebView renderer that, for each URL the view is about to load, updates the back and
 * forward state, raises the Forms Navigating event, and lets event handlers cancel the load.
 */
using Android.Content;
using Android.Webkit;
using Java.Lang;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;

namespace DRARINIX.Common.Droid.Renderers
{
	public class WebSettingViewRenderer : AbstractWebSettingViewRenderer
	{
		public WebSettingViewRenderer(Context context) : base(context)
		{
		}

		protected override bool ShouldOverrideUrlLoading(IWebResourceRequest request)
		{
			// After disposal it returns false, so the WebView loads the URL without raising any
			// event.
			if (Disposed) return false;

			UpdateCanGoBackForward();

			// URLイベント起動。
			var urlWebViewSource = request.Url?.ToString();
			// Navigating handlers can set Cancel; that value is returned, and true stops the
			// WebView from loading the URL. A null request URL is passed on as null.
			var args = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = urlWebViewSource }, urlWebViewSource);
			((IWebViewController)Element)?.SendNavigating(args);

			// URL読み込みキャンセル（アプリ側で開かない）。
			return args.Cancel;
		}
	}
}

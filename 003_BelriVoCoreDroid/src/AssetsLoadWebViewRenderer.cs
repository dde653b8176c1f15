using System;
using System.Security;
using System.Threading.Tasks;
using BelriVo.Core.UI.CustomViews;
using Android.Content;
using Android.Net;
using Android.Webkit;
using Xamarin.Forms.Platform.Android;

namespace BelriVo.Core.Droid
{
	public class AssetsLoadWebViewRenderer : WebViewRenderer, IDisposable
	{
		private AssetsLoadWebView _AssetsLoadWebView = null;

		private StartExternalBrowserClient _Client = null;

		private bool _disposed { get; set; } = false;

		public AssetsLoadWebViewRenderer(Context context) : base(context)
		{
		}

		[SecuritySafeCritical]
		protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.WebView> e)
		{
			base.OnElementChanged(e);
			Initialize();
		}

		[SecuritySafeCritical]
		private void Initialize()
		{
			if (Control == null || Element == null)
			{
				return;
			}

			_AssetsLoadWebView = (AssetsLoadWebView)Element;

			_AssetsLoadWebView.LoadAssetsFile += LoadAssetsFile;

			_Client = new StartExternalBrowserClient();
			_Client.PageFinished += OnPageFinished;
			this.Control.SetWebViewClient(_Client);

			this.Control.ScrollChange += ScrollChanged;
		}



		[SecuritySafeCritical]
		protected override void Dispose(bool disposing)
		{
			if (_disposed)
			{
				return;
			}

			_disposed = true;

			if (disposing)
			{
				// Detaches the handlers added in Initialize so the element and the client no
				// longer call into this renderer.
				_AssetsLoadWebView.LoadAssetsFile -= LoadAssetsFile;
				_Client.PageFinished -= OnPageFinished;
			}

			base.Dispose(disposing);
		}

		~AssetsLoadWebViewRenderer()
		{
			Dispose(false);
		}

		public void LoadAssetsFile(string fileName)
		{
			this.LoadUrl("file:///android_asset/" + fileName);
		}

		[SecuritySafeCritical]
		private void ScrollChanged(object sender, Android.Views.View.ScrollChangeEventArgs e)
		{
			if (IsScrolledFinished())
			{
				_AssetsLoadWebView.ScrolledEnd();
			}
		}

		[SecuritySafeCritical]
		private void OnPageFinished()
		{
			if (IsScrolledFinished())
			{
				_AssetsLoadWebView.ScrolledEnd();
			}
		}

		[SecuritySafeCritical]
		private bool IsScrolledFinished()
		{
			// A zero ContentHeight means the page has not been laid out yet, so no end is
			// reported.
			if (Control == null || Control.ContentHeight == 0)
			{
				return false;
			}

			// CanScrollVertically(1) is false when nothing remains below, which also holds for a
			// page shorter than the view, so such a page reports the end as soon as it loads.
			if (!Control.CanScrollVertically(1))
			{
				return true;
			}

			return false;
		}
	}


	public class StartExternalBrowserClient : WebViewClient
	{
		public delegate void PageFinishedHandler();
		public event PageFinishedHandler PageFinished;



		public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
		{
			if (IsStartExternalBrowser(request.Url))
			{
				// Returning true stops the WebView from navigating; the URL opens in whatever app
				// handles ACTION_VIEW.
				view.StopLoading();

				view.Context.StartActivity(new Intent(Intent.ActionView, request.Url));
				return true;
			}

			return base.ShouldOverrideUrlLoading(view, request);
		}

		public override async void OnPageFinished(WebView view, string url)
		{
			base.OnPageFinished(view, url);

			if (PageFinished != null)
			{
				// Waits up to ten 100 ms steps, about one second, for the content height to become
				// nonzero; if it stays zero the event still fires, but the bottom check then
				// returns false.
				for (var intAfterCount = 10; view.ContentHeight == 0 && intAfterCount > 0; intAfterCount--)
				{
					await Task.Delay(100);
				}

				PageFinished();
			}
		}

		public override void OnScaleChanged(WebView view, float oldScale, float newScale)
		{
			base.OnScaleChanged(view, oldScale, newScale);

			if (PageFinished != null)
			{
				PageFinished();
			}
		}

		private bool IsStartExternalBrowser(Android.Net.Uri url)
		{
			if (url.Scheme.Equals("http", StringComparison.OrdinalIgnoreCase)
				|| url.Scheme.Equals("https", StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}

			return false;
		}
	}
}

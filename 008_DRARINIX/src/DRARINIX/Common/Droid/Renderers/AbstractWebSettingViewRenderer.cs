/*
 * Renders a WebSettingView on an Android WebView. The first time it is attached, it configures
 * JavaScript, zoom and viewport settings and installs a DelegateWebViewClient and download
 * listener that route callbacks back into this renderer. Page start, finish, auth and download
 * events are forwarded to the Forms element, and subclasses decide URL overriding. The Disposed
 * flag stops all of this once disposal begins.
 */
using Android.Content;
using Android.Webkit;
using DRARINIX.CustomViews;
using System;
using Xamarin.Forms.Platform.Android;
using WebView = Xamarin.Forms.WebView;
using AWebView = Android.Webkit.WebView;
using ACookieManager = Android.Webkit.CookieManager;
using System.ComponentModel;

namespace DRARINIX.Common.Droid.Renderers
{
    public abstract class AbstractWebSettingViewRenderer : WebViewRenderer, IDownloadListener, IWebViewClientDelegate, IPostableWebViewDelegate
    {
        /// <summary>
        /// Not used in the code shown.
        /// </summary>
        private const string LogTag = nameof(AbstractWebSettingViewRenderer);

        private DelegateWebViewClient _webViewClient;
        /// <summary>
        /// Captured once from the WebView before any custom agent is applied, so repeated updates
        /// replace the prefix instead of stacking it.
        /// </summary>
        private string _defaultUserAgent;

        /// <summary>
        /// Set when Source changes and consumed on the next page finish, so back navigation cannot
        /// return to pages of the previous source.
        /// </summary>
        private bool _shouldClearHistoryOnFinished;

        protected bool Disposed { get; set; }

        protected abstract bool ShouldOverrideUrlLoading(IWebResourceRequest request);

        protected AbstractWebSettingViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            if (Disposed) { return; }

            base.OnElementChanged(e);

            // OldElement is null only on the first attachment, so the settings, client and
            // listener are installed once per native control.
            if (e.OldElement == null)
            {
                _defaultUserAgent = Control.Settings.UserAgentString;
                Control.Settings.JavaScriptEnabled = true;
                Control.Settings.BuiltInZoomControls = true;
                Control.Settings.SetSupportZoom(true);
                Control.Settings.DisplayZoomControls = false;
                Control.Settings.UseWideViewPort = true;
                Control.Settings.LoadWithOverviewMode = true;
                Control.SetInitialScale(1);

                _webViewClient = new DelegateWebViewClient(this);
                Control.SetWebViewClient(_webViewClient);
                Control.SetDownloadListener(this);
            }
            if (e.NewElement != null)
            {
                UpdateUserAgent();
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Disposed) { return; }

            if (e.PropertyName == WebView.SourceProperty.PropertyName)
            {
                // Set before base handling, because the base renderer starts loading the new
                // source while handling this change.
                _shouldClearHistoryOnFinished = true;
            }

            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == WebSettingView.UserAgentProperty.PropertyName)
            {
                UpdateUserAgent();
            }
        }

        private void UpdateUserAgent()
        {
            var customUserAgent = ((WebSettingView)Element).UserAgent;

            if (customUserAgent != null)
            {
                // Example: UserAgent "App/1" yields "App/1 " followed by the default WebView
                // agent, and null restores the default unchanged.
                Control.Settings.UserAgentString = customUserAgent + " " + _defaultUserAgent;
            }
            else
            {
                Control.Settings.UserAgentString = _defaultUserAgent;
            }
        }

        void IWebViewClientDelegate.OnPageStarted(string url)
        {
            if (Disposed) { return; }
            ((WebSettingView)Element).OnPageLoadStarted(url);
        }

        void IWebViewClientDelegate.OnPageFinished(string url)
        {
            if (Disposed) { return; }

            if (_shouldClearHistoryOnFinished)
            {
                Control?.ClearHistory();
                _shouldClearHistoryOnFinished = false;
            }

            UpdateCanGoBackForward();

            // EvaluateJavascript delivers the page HTML as a JSON-encoded string. The element is
            // null-checked again because the callback runs later.
            Control?.EvaluateJavascript("document.documentElement.innerHTML;", new DelegateValueCallback((content) =>
            {
                ((WebSettingView)Element)?.OnPageLoadFinished(url, content);
            }));
        }

        /// <summary>
        /// No Disposed check here, because the abstract override is responsible for it.
        /// </summary>
        bool IWebViewClientDelegate.ShouldOverrideUrlLoading(IWebResourceRequest request)
        {
            return ShouldOverrideUrlLoading(request);
        }

        void IWebViewClientDelegate.OnReceivedHttpAuthRequest(HttpAuthHandler handler, string host, string realm)
        {
            if (Disposed) { return; }
            ((WebSettingView)Element).OnReceivedHttpAuthRequest(new AndroidHttpAuthHandler(handler, host));
        }

        void IPostableWebViewDelegate.PostUrl(string url, object postData)
        {
            // postData is converted with ToString and encoded as UTF-8 bytes for the POST body.
            byte[] data = System.Text.Encoding.UTF8.GetBytes(postData.ToString());
            Control.PostUrl(url, data);
        }

        protected void UpdateCanGoBackForward()
        {
            Xamarin.Forms.IWebViewController webViewController = Element;

            if (webViewController == null || Control == null)
            {
                return;
            }

            webViewController.CanGoBack = Control.CanGoBack();
            webViewController.CanGoForward = Control.CanGoForward();
        }

        protected override void Dispose(bool disposing)
        {
            // Guarded so that a second Dispose call does nothing.
            if (Disposed)
            {
                return;
            }

            Disposed = true;

            if (disposing)
            {
                // The client and listener are detached first, so WebView callbacks cannot reach a
                // disposed renderer.
                Control?.SetWebViewClient(null);
                Control?.SetDownloadListener(null);
                _webViewClient?.Dispose();
                _webViewClient = null;

                // CookieManager is process-wide, so this removes every WebView cookie in the app,
                // not just this view's, and Flush persists the removal.
                ACookieManager.Instance.RemoveAllCookies(null);
                ACookieManager.Instance.Flush();
            }

            base.Dispose(disposing);
        }

        public void OnDownloadStart(string url, string userAgent, string contentDisposition, string mimetype, long contentLength)
        {
            if (Disposed) { return; }
            // The cookies for the download URL are passed on so the element can fetch with the
            // same session. Content-Disposition and content length are not forwarded.
            string value = ACookieManager.Instance.GetCookie(url);
            ((WebSettingView)Element).OnDownloadStart(url, userAgent, value, mimetype);
        }
    }

    /// <summary>
    /// Adapts a Java IValueCallback to a .NET Action by passing the value's string form.
    /// </summary>
    class DelegateValueCallback
        : Java.Lang.Object
        , IValueCallback
    {
        Action<string> _onReceiveValue;

        internal DelegateValueCallback(Action<string> onReceiveValue)
        {
            _onReceiveValue = onReceiveValue;
        }

        public void OnReceiveValue(Java.Lang.Object value)
        {
            _onReceiveValue.Invoke(value.ToString());
        }
    }

    /// <summary>
    /// Exposes the host together with the Android auth handler, and Proceed submits the credentials
    /// to that handler.
    /// </summary>
    class AndroidHttpAuthHandler : IHttpAuthHandler
    {
        HttpAuthHandler _handler;

        public string Host { get; }

        internal AndroidHttpAuthHandler(HttpAuthHandler handler, string host)
        {
            _handler = handler;
            Host = host;
        }

        public void Proceed(string userId, string password)
        {
            _handler.Proceed(userId, password);
        }
    }
}

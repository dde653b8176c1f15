// Stand-in for Android (Mono.Android): not the real Mono.Android. android.webkit: a WebView keeps the
// page it was asked to load and tells its WebViewClient, as a browser would, without rendering.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;

namespace Android.Webkit
{
    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool UseWideViewPort { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public bool DisplayZoomControls { get; set; } = true;
        public bool BlockNetworkLoads { get; set; }
        public bool AllowFileAccessFromFileURLs { get; set; }
        public bool AllowUniversalAccessFromFileURLs { get; set; }
        public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android 10) AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Chrome/80.0 Mobile Safari/537.36";
        public int TextZoom { get; set; } = 100;
        public int DefaultFontSize { get; set; } = 16;
        public bool SupportZoom { get; private set; } = true;
        public bool SupportMultipleWindows { get; private set; }
        public void SetSupportZoom(bool support) => SupportZoom = support;
        public void SetSupportMultipleWindows(bool support) => SupportMultipleWindows = support;
    }

    public interface IWebResourceRequest : IJavaObject
    {
        Android.Net.Uri Url { get; }
    }

    internal sealed class WebResourceRequest : Java.Lang.Object, IWebResourceRequest
    {
        public WebResourceRequest(string url, IDictionary<string, string> headers) { Url = Android.Net.Uri.Parse(url); RequestHeaders = headers ?? new Dictionary<string, string>(); }
        public Android.Net.Uri Url { get; }
        public IDictionary<string, string> RequestHeaders { get; }
    }

    public class WebResourceResponse : Java.Lang.Object
    {
        public WebResourceResponse(string mimeType, string encoding, System.IO.Stream data) { MimeType = mimeType; Encoding = encoding; Data = data; }
        public string MimeType { get; set; }
        public string Encoding { get; set; }
        public System.IO.Stream Data { get; set; }
    }

    public class HttpAuthHandler : Java.Lang.Object
    {
        public void Proceed(string username, string password) { }
        public void Cancel() { }
    }

    public interface IValueCallback : IJavaObject
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public interface IDownloadListener : IJavaObject
    {
        void OnDownloadStart(string url, string userAgent, string contentDisposition, string mimetype, long contentLength);
    }

    public class WebViewClient : Java.Lang.Object
    {
        public WebViewClient() { }
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => ShouldOverrideUrlLoading(view, request.Url.ToString());
        public virtual WebResourceResponse ShouldInterceptRequest(WebView view, IWebResourceRequest request) => null;
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual void OnReceivedHttpAuthRequest(WebView view, HttpAuthHandler handler, string host, string realm) => handler.Cancel();
        public virtual void OnScaleChanged(WebView view, float oldScale, float newScale) { }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public WebChromeClient() { }
        public virtual bool OnCreateWindow(WebView view, bool isDialog, bool isUserGesture, Android.OS.Message resultMsg) => false;
        public virtual void OnProgressChanged(WebView view, int newProgress) { }
    }

    /// <summary>android.webkit.WebView: loads are reported to the client in the order a browser would (no rendering).</summary>
    [Register("android/webkit/WebView")]
    public class WebView : Android.Widget.FrameLayout
    {
        private WebViewClient client = new WebViewClient();
        private WebChromeClient chrome;
        private readonly List<string> history = new List<string>();
        private int index = -1;

        public WebView(Context context) : base(context) { }
        protected WebView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public WebSettings Settings { get; } = new WebSettings();
        public string LoadedData { get; private set; }
        public int ContentHeight => 0;
        public int Progress { get; private set; }
        private float scale = 1f;
        public float Scale => scale;
        public IDownloadListener DownloadListener { get; private set; }

        public void SetWebViewClient(WebViewClient client) => this.client = client ?? new WebViewClient();
        public void SetWebChromeClient(WebChromeClient client) => chrome = client;
        public void SetDownloadListener(IDownloadListener listener) => DownloadListener = listener;
        public void SetInitialScale(int scaleInPercent) => scale = scaleInPercent > 0 ? scaleInPercent / 100f : 1f;
        /// <summary>Zooms out by a step; false once the smallest scale is reached.</summary>
        public bool ZoomOut()
        {
            if (scale * 0.8f < 0.25f) return false;
            scale *= 0.8f;
            return true;
        }

        private void Navigate(string url, IDictionary<string, string> headers, bool push)
        {
            if (client.ShouldOverrideUrlLoading(this, new WebResourceRequest(url, headers)))
                return;
            if (push)
            {
                if (index < history.Count - 1) history.RemoveRange(index + 1, history.Count - index - 1);
                history.Add(url);
                index = history.Count - 1;
            }
            client.OnPageStarted(this, url, null);
            client.ShouldInterceptRequest(this, new WebResourceRequest(url, headers));
            Progress = 100;
            chrome?.OnProgressChanged(this, 100);
            client.OnPageFinished(this, url);
        }

        public virtual void LoadUrl(string url) => Navigate(url, null, true);
        public void PostUrl(string url, byte[] postData) => Navigate(url, null, true);
        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            LoadedData = data;
            Navigate(baseUrl ?? "about:blank", null, true);
        }
        public void StopLoading() { }
        public bool CanGoBack() => index > 0;
        public bool CanGoForward() => index < history.Count - 1;
        public void ClearHistory() { if (index >= 0) { var u = history[index]; history.Clear(); history.Add(u); index = 0; } }
        public void FindAllAsync(string find) { }
        public void EvaluateJavascript(string script, IValueCallback resultCallback) => resultCallback?.OnReceiveValue(new Java.Lang.String("null"));
        public virtual void Destroy() { history.Clear(); index = -1; }
        public HitTestResult GetHitTestResult() => new HitTestResult();

        public class HitTestResult : Java.Lang.Object
        {
            public string Extra => null;
        }
    }

    /// <summary>android.webkit.CookieManager: cookies kept per URL host in memory.</summary>
    public class CookieManager : Java.Lang.Object
    {
        private readonly Dictionary<string, Dictionary<string, string>> cookies = new Dictionary<string, Dictionary<string, string>>();
        public static CookieManager Instance { get; } = new CookieManager();
        private static string Host(string url) => System.Uri.TryCreate(url, UriKind.Absolute, out var u) ? u.Host : url;
        public string GetCookie(string url)
        {
            lock (cookies)
                return cookies.TryGetValue(Host(url), out var jar) && jar.Count > 0 ? string.Join("; ", System.Linq.Enumerable.Select(jar, kv => kv.Key + "=" + kv.Value)) : null;
        }
        public void RemoveAllCookie() { lock (cookies) cookies.Clear(); }
        public void RemoveAllCookies(IValueCallback callback) { RemoveAllCookie(); callback?.OnReceiveValue(new Java.Lang.Boolean(true)); }
        public void Flush() { }
    }

    public class MimeTypeMap : Java.Lang.Object
    {
        public static MimeTypeMap Singleton { get; } = new MimeTypeMap();
        private static readonly Dictionary<string, string> map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["txt"] = "text/plain", ["html"] = "text/html", ["htm"] = "text/html", ["jpg"] = "image/jpeg", ["jpeg"] = "image/jpeg", ["png"] = "image/png",
            ["gif"] = "image/gif", ["pdf"] = "application/pdf", ["zip"] = "application/zip", ["vcf"] = "text/x-vcard", ["eml"] = "message/rfc822",
            ["json"] = "application/json", ["mp3"] = "audio/mpeg", ["mp4"] = "video/mp4", ["doc"] = "application/msword", ["xls"] = "application/vnd.ms-excel",
        };
        public static string GetFileExtensionFromUrl(string url) => System.IO.Path.GetExtension((url ?? "").Split('?', '#')[0]).TrimStart('.');
        public string GetMimeTypeFromExtension(string extension) => extension != null && map.TryGetValue(extension, out var m) ? m : null;
    }
}

// Stand-in for Android (Mono.Android): not the real Mono.Android. android.webkit: a WebView keeps the
// page it was asked to load and tells its WebViewClient, as a browser would, without rendering.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;

namespace Android.Webkit
{
    public enum CacheModes { Default = -1, Normal = 0, CacheElseNetwork = 1, NoCache = 2, CacheOnly = 3 }

    public enum MixedContentHandling { AlwaysAllow = 0, NeverAllow = 1, CompatibilityMode = 2 }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool DatabaseEnabled { get; set; }
        public bool UseWideViewPort { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public bool DisplayZoomControls { get; set; } = true;
        public bool BlockNetworkLoads { get; set; }
        public bool BlockNetworkImage { get; set; }
        public bool LoadsImagesAutomatically { get; set; } = true;
        public bool AllowFileAccess { get; set; }
        public bool AllowContentAccess { get; set; } = true;
        public bool AllowFileAccessFromFileURLs { get; set; }
        public bool AllowUniversalAccessFromFileURLs { get; set; }
        public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
        public bool MediaPlaybackRequiresUserGesture { get; set; } = true;
        public bool SaveFormData { get; set; }
        public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android 10) AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Chrome/80.0 Mobile Safari/537.36";
        public int TextZoom { get; set; } = 100;
        public int DefaultFontSize { get; set; } = 16;
        public int MinimumFontSize { get; set; } = 8;
        public string DefaultTextEncodingName { get; set; } = "UTF-8";
        public CacheModes CacheMode { get; set; } = CacheModes.Default;
        public MixedContentHandling MixedContentMode { get; set; }
        public bool SupportZoom { get; private set; } = true;
        public bool SupportMultipleWindows { get; private set; }
        public void SetSupportZoom(bool support) => SupportZoom = support;
        public void SetSupportMultipleWindows(bool support) => SupportMultipleWindows = support;
        public void SetAppCacheEnabled(bool flag) { }
        public void SetGeolocationEnabled(bool flag) { }
        public void SetRenderPriority(RenderPriority priority) { }
        public static string GetDefaultUserAgent(Context context) => new WebSettings().UserAgentString;

        public enum RenderPriority { Normal = 0, High = 1, Low = 2 }
    }

    public interface IWebResourceRequest : IJavaObject
    {
        Android.Net.Uri Url { get; }
        string Method { get; }
        IDictionary<string, string> RequestHeaders { get; }
        bool IsForMainFrame { get; }
        bool HasGesture { get; }
        bool IsRedirect { get; }
    }

    internal sealed class WebResourceRequest : Java.Lang.Object, IWebResourceRequest
    {
        public WebResourceRequest(string url, IDictionary<string, string> headers) { Url = Android.Net.Uri.Parse(url); RequestHeaders = headers ?? new Dictionary<string, string>(); }
        public Android.Net.Uri Url { get; }
        public string Method => "GET";
        public IDictionary<string, string> RequestHeaders { get; }
        public bool IsForMainFrame => true;
        public bool HasGesture => false;
        public bool IsRedirect => false;
    }

    public class WebResourceResponse : Java.Lang.Object
    {
        public WebResourceResponse(string mimeType, string encoding, System.IO.Stream data) { MimeType = mimeType; Encoding = encoding; Data = data; }
        public WebResourceResponse(string mimeType, string encoding, int statusCode, string reasonPhrase, IDictionary<string, string> responseHeaders, System.IO.Stream data)
            : this(mimeType, encoding, data) { StatusCode = statusCode; ReasonPhrase = reasonPhrase; ResponseHeaders = responseHeaders; }
        public string MimeType { get; set; }
        public string Encoding { get; set; }
        public System.IO.Stream Data { get; set; }
        public int StatusCode { get; private set; } = 200;
        public string ReasonPhrase { get; private set; } = "OK";
        public IDictionary<string, string> ResponseHeaders { get; set; }
    }

    public class WebResourceError : Java.Lang.Object
    {
        public ClientError ErrorCode { get; set; }
        public string Description { get; set; }
    }

    public enum ClientError { Unknown = -1, HostLookup = -2, Connect = -6, Timeout = -8 }

    public class HttpAuthHandler : Java.Lang.Object
    {
        public bool UseHttpAuthUsernamePassword() => false;
        public void Proceed(string username, string password) { }
        public void Cancel() { }
    }

    public class SslErrorHandler : Java.Lang.Object
    {
        public void Proceed() { }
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

    public class ConsoleMessage : Java.Lang.Object
    {
        public string Message() => null;
    }

    public class WebViewClient : Java.Lang.Object
    {
        public WebViewClient() { }
        protected WebViewClient(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => ShouldOverrideUrlLoading(view, request.Url.ToString());
        public virtual WebResourceResponse ShouldInterceptRequest(WebView view, IWebResourceRequest request) => null;
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual void OnLoadResource(WebView view, string url) { }
        public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error) { }
        public virtual void OnReceivedHttpAuthRequest(WebView view, HttpAuthHandler handler, string host, string realm) => handler.Cancel();
        public virtual void OnReceivedSslError(WebView view, SslErrorHandler handler, Android.Net.Http.SslError error) => handler.Cancel();
        public virtual void OnScaleChanged(WebView view, float oldScale, float newScale) { }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public WebChromeClient() { }
        public virtual bool OnCreateWindow(WebView view, bool isDialog, bool isUserGesture, Android.OS.Message resultMsg) => false;
        public virtual void OnCloseWindow(WebView window) { }
        public virtual void OnProgressChanged(WebView view, int newProgress) { }
        public virtual void OnReceivedTitle(WebView view, string title) { }
        public virtual bool OnConsoleMessage(ConsoleMessage consoleMessage) => false;
        public virtual bool OnJsAlert(WebView view, string url, string message, JsResult result) => false;
    }

    public class JsResult : Java.Lang.Object
    {
        public void Confirm() { }
        public void Cancel() { }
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
        public WebView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        protected WebView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public WebSettings Settings { get; } = new WebSettings();
        public string Url => index >= 0 ? history[index] : null;
        public string OriginalUrl => Url;
        public string Title { get; private set; }
        public string LoadedData { get; private set; }
        public int ContentHeight => 0;
        public int Progress { get; private set; }
        private float scale = 1f;
        public float Scale => scale;
        public WebViewClient WebViewClient => client;
        public WebChromeClient WebChromeClient => chrome;
        public IDownloadListener DownloadListener { get; private set; }
        public static void SetWebContentsDebuggingEnabled(bool enabled) { }
        public static void SetDataDirectorySuffix(string suffix) { }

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
        public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName) { }
        public void RemoveJavascriptInterface(string name) { }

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
        public virtual void LoadUrl(string url, IDictionary<string, string> additionalHttpHeaders) => Navigate(url, additionalHttpHeaders, true);
        public void PostUrl(string url, byte[] postData) => Navigate(url, null, true);
        public void LoadData(string data, string mimeType, string encoding) { LoadedData = data; Navigate("data:" + mimeType + "," + data, null, true); }
        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            LoadedData = data;
            Navigate(baseUrl ?? "about:blank", null, true);
        }
        public void Reload() { if (Url != null) Navigate(Url, null, false); }
        public void StopLoading() { }
        public bool CanGoBack() => index > 0;
        public bool CanGoForward() => index < history.Count - 1;
        public void GoBack() { if (CanGoBack()) Navigate(history[--index], null, false); }
        public void GoForward() { if (CanGoForward()) Navigate(history[++index], null, false); }
        public void ClearHistory() { if (index >= 0) { var u = history[index]; history.Clear(); history.Add(u); index = 0; } }
        public void ClearCache(bool includeDiskFiles) { }
        public void ClearFormData() { }
        public void ClearMatches() { }
        public void FindAllAsync(string find) { }
        public void FindNext(bool forward) { }
        public void EvaluateJavascript(string script, IValueCallback resultCallback) => resultCallback?.OnReceiveValue(new Java.Lang.String("null"));
        public void OnPause() { }
        public void OnResume() { }
        public void PauseTimers() { }
        public void ResumeTimers() { }
        public virtual void Destroy() { history.Clear(); index = -1; }
        public HitTestResult GetHitTestResult() => new HitTestResult();
        public bool PageUp(bool top) => true;
        public bool PageDown(bool bottom) => true;

        public class HitTestResult : Java.Lang.Object
        {
            public HitTestResultType Type => HitTestResultType.UnknownType;
            public string Extra => null;
        }

        public class WebViewTransport : Java.Lang.Object
        {
            public WebView WebView { get; set; }
        }
    }

    public enum HitTestResultType { UnknownType = 0, AnchorType = 1, PhoneType = 2, GeoType = 3, EmailType = 4, ImageType = 5, SrcAnchorType = 7, SrcImageAnchorType = 8, EditTextType = 9 }

    /// <summary>android.webkit.CookieManager: cookies kept per URL host in memory.</summary>
    public class CookieManager : Java.Lang.Object
    {
        private readonly Dictionary<string, Dictionary<string, string>> cookies = new Dictionary<string, Dictionary<string, string>>();
        public static CookieManager Instance { get; } = new CookieManager();
        private static string Host(string url) => System.Uri.TryCreate(url, UriKind.Absolute, out var u) ? u.Host : url;
        public void SetAcceptCookie(bool accept) => AcceptCookie = accept;
        public bool AcceptCookie { get; private set; } = true;
        public void SetAcceptThirdPartyCookies(WebView webview, bool accept) { }
        public void SetCookie(string url, string value)
        {
            var kv = value.Split(';')[0].Split('=', 2);
            lock (cookies)
            {
                if (!cookies.TryGetValue(Host(url), out var jar)) cookies[Host(url)] = jar = new Dictionary<string, string>();
                jar[kv[0].Trim()] = kv.Length > 1 ? kv[1].Trim() : "";
            }
        }
        public string GetCookie(string url)
        {
            lock (cookies)
                return cookies.TryGetValue(Host(url), out var jar) && jar.Count > 0 ? string.Join("; ", System.Linq.Enumerable.Select(jar, kv => kv.Key + "=" + kv.Value)) : null;
        }
        public bool HasCookies() { lock (cookies) return cookies.Count > 0; }
        public void RemoveAllCookie() { lock (cookies) cookies.Clear(); }
        public void RemoveAllCookies(IValueCallback callback) { RemoveAllCookie(); callback?.OnReceiveValue(new Java.Lang.Boolean(true)); }
        public void RemoveSessionCookie() { }
        public void RemoveSessionCookies(IValueCallback callback) => callback?.OnReceiveValue(new Java.Lang.Boolean(true));
        public void Flush() { }
    }

    public class WebViewDatabase : Java.Lang.Object
    {
        public static WebViewDatabase GetInstance(Context context) => new WebViewDatabase();
        public void ClearHttpAuthUsernamePassword() { }
        public void ClearFormData() { }
    }

    public static class URLUtil
    {
        public static bool IsValidUrl(string url) => System.Uri.TryCreate(url, UriKind.Absolute, out _);
        public static bool IsNetworkUrl(string url) => url != null && (url.StartsWith("http://") || url.StartsWith("https://"));
        public static string GuessFileName(string url, string contentDisposition, string mimeType) => System.IO.Path.GetFileName(new System.Uri(url).AbsolutePath);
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
        public string GetExtensionFromMimeType(string mimeType) => System.Linq.Enumerable.FirstOrDefault(map, kv => kv.Value == mimeType).Key;
        public bool HasExtension(string extension) => extension != null && map.ContainsKey(extension);
    }
}

namespace Android.Net.Http
{
    public class SslError : Java.Lang.Object
    {
        public string Url { get; set; }
    }
}

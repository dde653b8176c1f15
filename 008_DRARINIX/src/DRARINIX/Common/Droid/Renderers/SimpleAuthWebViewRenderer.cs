/*
 * Renders SimpleAuthWebView as a WebView that loads nothing from the network, runs no JavaScript,
 * can be zoomed and starts zoomed out to the page width. DelegateWebViewClient calls back into
 * this renderer through IWebViewClientDelegate: every link tap is sent to the Forms element
 * instead of being navigated, and each finished page repeats the current text search. The search
 * also runs again whenever the element's SearchText changes.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Webkit;
using DRARINIX.CustomViews;
using Java.Lang;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using IndexOutOfBoundsException = Java.Lang.IndexOutOfBoundsException;

namespace DRARINIX.Common.Droid.Renderers
{
    public class SimpleAuthWebViewRenderer : WebViewRenderer, IWebViewClientDelegate
    {
        DelegateWebViewClient _webViewClient;

        public SimpleAuthWebViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);
            // Settings are applied only when the control is first attached, not when one element
            // replaces another.
            if (e.OldElement == null)
            {

                // ネットワークからの読み込み抑止
#pragma warning disable 618
                this.Control.Settings.BlockNetworkLoads = true;
#pragma warning restore 618

                // JavaScript稼働抑止
                Control.Settings.JavaScriptEnabled = false;

                Control.Settings.BuiltInZoomControls = true;
                Control.Settings.SetSupportZoom(true);
                Control.Settings.DisplayZoomControls = false;

                Control.Settings.UseWideViewPort = true;
                Control.Settings.LoadWithOverviewMode = true;
                // Wide viewport, overview mode and this initial scale together make the page start
                // zoomed out to fit the view's width.
                Control.SetInitialScale(1);

                _webViewClient = new DelegateWebViewClient(this);
                Control.SetWebViewClient(_webViewClient);
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == SimpleAuthWebView.SearchTextProperty.PropertyName)
            {
                FindText();
            }
        }

        internal void FindText()
        {
            // A null search text is passed as an empty string.
            string word = ((SimpleAuthWebView)Element).SearchText ?? "";
            Control.FindAllAsync(word);
        }

        bool IWebViewClientDelegate.ShouldOverrideUrlLoading(IWebResourceRequest request)
        {
            // Returning true cancels the WebView's own navigation for every URL; the element
            // decides what a link does.
            string url = request.Url.ToString();
            ((SimpleAuthWebView)Element).OnLinkClicked(url);
            return true;
        }

        void IWebViewClientDelegate.OnPageStarted(string url)
        {

        }

        void IWebViewClientDelegate.OnPageFinished(string url)
        {
            // Running the search again after each load means text set before the content finished
            // loading is still applied to the loaded page.
            FindText();
        }

        void IWebViewClientDelegate.OnReceivedHttpAuthRequest(HttpAuthHandler handler, string host, string realm)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The client is detached before it is disposed, so the WebView no longer calls
                // into it.
                Control?.SetWebViewClient(null);
                _webViewClient?.Dispose();
                _webViewClient = null;
            }
            base.Dispose(disposing);
        }
    }
}

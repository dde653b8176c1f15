/*
 * Extends the setting-view renderer with multiple-window support. New-window requests and URLs
 * whose query contains ext_browser=true are opened outside the WebView through DeviceWrapper. All
 * other navigations raise the Forms Navigating event, which can cancel them.
 */
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Webkit;
using BelriVo.Core.Utility;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace DRARINIX.Common.Droid.Renderers
{
    public class DrarinixAddressPortabilityWebSettingViewRenderer : WebSettingViewRenderer, IDelegateWebChromeClient
    {
        public DrarinixAddressPortabilityWebSettingViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            if (Disposed) { return; }

            base.OnElementChanged(e);

            if (e.OldElement == null)
            {
                // Without multiple-window support, WebView would not call OnCreateWindow on the
                // chrome client for new-window links.
                Control.Settings.SetSupportMultipleWindows(true);
                Control.SetWebChromeClient(new DelegateWebChromeClient(this));
            }
        }
        protected override bool ShouldOverrideUrlLoading(IWebResourceRequest request)
        {
            if (Disposed) { return false; }
            string url = request.Url?.ToString();
            var args = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url);
            Android.Net.Uri uri = request.Url;

            // Example: a query of "id=5&ext_browser=true" opens the URL externally, and returning
            // true stops the WebView from loading it.
            if (uri != null && uri.EncodedQuery?.Contains("ext_browser=true") == true)
            {
                new DeviceWrapper().OpenUri(new System.Uri(string.Format("{0}", request.Url)));
                return true;
            }
            UpdateCanGoBackForward();
            ((IWebViewController)Element)?.SendNavigating(args);
            // A Navigating handler that sets Cancel makes this return true, which blocks the load
            // in the WebView.
            return args.Cancel;
        }
        public bool OnCreateWindow(global::Android.Webkit.WebView view, bool isDialog, bool isUserGesture, Message resultMsg)
        {
            // The hit-test extra holds the tapped link's URL. Returning false tells WebView that
            // no new window was created.
            string url = view.GetHitTestResult().Extra;
            if (url != null)
            {
                new DeviceWrapper().OpenUri(new System.Uri(url ?? ""));
            }
            return false;
        }
    }

    /// <summary>
    /// Forwards only OnCreateWindow to the delegate, and the WebChromeClient base handles
    /// everything else.
    /// </summary>
    class DelegateWebChromeClient : WebChromeClient
    {
        private readonly IDelegateWebChromeClient _delegates;

        public DelegateWebChromeClient(IDelegateWebChromeClient delegates)
        {
            _delegates = delegates;
        }

        public override bool OnCreateWindow(global::Android.Webkit.WebView view, bool isDialog, bool isUserGesture, Message resultMsg)
        {
            return _delegates.OnCreateWindow(view, isDialog, isUserGesture, resultMsg);
        }
    }
}

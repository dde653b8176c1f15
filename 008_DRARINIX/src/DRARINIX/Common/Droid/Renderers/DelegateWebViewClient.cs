/*
 * WebViewClient that passes page-start, page-finish, link-loading and HTTP-auth callbacks on to an
 * IWebViewClientDelegate, so a renderer can handle them without subclassing the client. On page
 * start it also hides the soft keyboard. Once disposed, the delegate is cleared and every callback
 * does nothing.
 */
using Android.App;
using Android.Content;
using Android.Views.InputMethods;
using Android.Webkit;
using Java.Lang;

namespace DRARINIX.Common.Droid.Renderers
{
    internal class DelegateWebViewClient : WebViewClient
    {
        IWebViewClientDelegate _delegates;

        public DelegateWebViewClient(IWebViewClientDelegate delegates)
        {
            _delegates = delegates;
        }

        public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
        {
            var shouldOverrideUrlLoading = _delegates?.ShouldOverrideUrlLoading(request);
            // With no delegate the nullable result is null, which gives false, so the WebView
            // loads the URL itself.
            return shouldOverrideUrlLoading == true;
        }


        public override void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon)
        {
            // If Application.Context is not an Activity, activity and the window token are null.
            Activity activity = Application.Context as Activity;
            InputMethodManager imm = Application.Context.GetSystemService(Context.InputMethodService) as InputMethodManager;
            imm?.HideSoftInputFromWindow(activity?.CurrentFocus?.WindowToken, HideSoftInputFlags.None);
            _delegates?.OnPageStarted(url);
        }

        public override void OnPageFinished(WebView view, string url)
        {
            _delegates?.OnPageFinished(url);
        }

        public override void OnReceivedHttpAuthRequest(WebView view, HttpAuthHandler handler, string host, string realm)
        {
            _delegates?.OnReceivedHttpAuthRequest(handler, host, realm);
        }

        protected override void Dispose(bool disposing)
        {
            // Clearing the reference first turns any later callback into a no-op.
            _delegates = null;
            base.Dispose(disposing);
        }
    }
}

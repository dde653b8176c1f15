using Android.Webkit;

namespace DRARINIX.Common.Droid.Renderers
{
    public interface IWebViewClientDelegate
    {
        bool ShouldOverrideUrlLoading(IWebResourceRequest request);

        void OnPageStarted(string url);

        void OnPageFinished(string url);

        void OnReceivedHttpAuthRequest(HttpAuthHandler handler, string host, string realm);
    }
}

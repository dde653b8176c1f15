using Android.OS;

namespace DRARINIX.Common.Droid.Renderers
{
    public interface IDelegateWebChromeClient
    {
        bool OnCreateWindow(global::Android.Webkit.WebView view, bool isDialog, bool isUserGesture, Message resultMsg);
    }
}

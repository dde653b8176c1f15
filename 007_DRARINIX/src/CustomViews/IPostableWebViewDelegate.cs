/*
 * Web view delegate that can also post data to a URL.
 */
using System.Net.Http;
using Xamarin.Forms;

namespace DRARINIX.CustomViews
{
    public interface IPostableWebViewDelegate : IWebViewDelegate
    {
        void PostUrl(string url, object postData);
    }
}

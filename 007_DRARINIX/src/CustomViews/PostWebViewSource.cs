using Xamarin.Forms;

namespace DRARINIX.CustomViews
{
    /// <summary>
    /// A web view source loaded by posting PostData to Url; a web view that cannot post opens Url.
    /// </summary>
    public class PostWebViewSource : WebViewSource
    {
        public string Url { get; set; }

        public object PostData { get; set; }

        public override void Load(IWebViewDelegate renderer)
        {
            if (renderer is IPostableWebViewDelegate postable)
            {
                postable.PostUrl(Url, PostData);
            }
            else
            {
                renderer.LoadUrl(Url);
            }
        }
    }
}

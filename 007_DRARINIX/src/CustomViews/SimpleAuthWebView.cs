using System.Windows.Input;
using Xamarin.Forms;

namespace DRARINIX.CustomViews
{
    /// <summary>
    /// A web view whose links go to LinkClickedCommand instead of being followed; the platform
    /// highlights SearchText in the page.
    /// </summary>
    public class SimpleAuthWebView : WebView
    {
        public static readonly BindableProperty LinkClickedCommandProperty =
            BindableProperty.Create(nameof(LinkClickedCommand), typeof(ICommand), typeof(SimpleAuthWebView));

        public static readonly BindableProperty SearchTextProperty =
            BindableProperty.Create(nameof(SearchText), typeof(string), typeof(SimpleAuthWebView));

        public ICommand LinkClickedCommand
        {
            get { return (ICommand)GetValue(LinkClickedCommandProperty); }
            set { SetValue(LinkClickedCommandProperty, value); }
        }

        public string SearchText
        {
            get { return (string)GetValue(SearchTextProperty); }
            set { SetValue(SearchTextProperty, value); }
        }

        public void OnLinkClicked(string url)
        {
            if (LinkClickedCommand?.CanExecute(url) ?? false)
            {
                LinkClickedCommand.Execute(url);
            }
        }
    }
}

/*
 * Wraps a WebView so that page-load, HTTP-auth and download events reach bound ICommand objects
 * rather than event handlers. Each event has a bindable command property and a matching public On…
 * method. That method builds the command parameter, asks CanExecute, and runs Execute only when it
 * returns true. A missing command counts as one that refuses to run, so the On… methods do nothing
 * until a command is bound. UserAgent is held only as a bindable string; nothing in this class
 * reads it.
 */
using System.Windows.Input;
using Xamarin.Forms;

using DRARINIX.CustomViews;

namespace DRARINIX.CustomViews
{
    /// <summary>
    /// WebView拡張クラス
    /// </summary>
    public class WebSettingView : WebView
    {
        #region BindableProperty

        /// <summary>
        /// ページ読込開始コマンドのBindableProperty
        /// </summary>
        public static readonly BindableProperty PageLoadStartedCommandProperty =
            BindableProperty.Create(nameof(PageLoadStartedCommand), typeof(ICommand), typeof(WebSettingView));

        /// <summary>
        /// WebPageの読込完了コマンドのBindableProperty
        /// </summary>
        public static readonly BindableProperty PageLoadFinishedCommandProperty =
            BindableProperty.Create(nameof(PageLoadFinishedCommand), typeof(ICommand), typeof(WebSettingView));

        /// <summary>
        /// ユーザーエージェントのBindableProperty
        /// </summary>
        public static readonly BindableProperty UserAgentProperty =
            BindableProperty.Create(nameof(UserAgent), typeof(string), typeof(WebSettingView));

        /// <summary>
        /// HttpAuth認証要求受信のBindableProperty
        /// </summary>
        public static readonly BindableProperty HttpAuthCommandProperty =
            BindableProperty.Create(nameof(HttpAuthCommand), typeof(ICommand), typeof(WebSettingView));

        /// <summary>
        /// DL開始コマンドのBindableProperty
        /// </summary>
        public static readonly BindableProperty DownloadCommandProperty =
            BindableProperty.Create(nameof(DownloadCommand), typeof(ICommand), typeof(WebSettingView));

        #endregion

        #region プロパティ

        /// <summary>
        /// ページ読込開始コマンドプロパティ
        /// </summary>
        public ICommand PageLoadStartedCommand
        {
            // Backed by the bindable property, so a binding from the view model sets it, and the
            // On… methods read the current value each time they are called.
            get { return (ICommand)GetValue(PageLoadStartedCommandProperty); }
            set { SetValue(PageLoadStartedCommandProperty, value); }
        }

        /// <summary>
        /// ページ読込完了コマンドプロパティ
        /// </summary>
        public ICommand PageLoadFinishedCommand
        {
            get { return (ICommand)GetValue(PageLoadFinishedCommandProperty); }
            set { SetValue(PageLoadFinishedCommandProperty, value); }
        }

        /// <summary>
        /// ユーザーエージェントプロパティ
        /// </summary>
        public string UserAgent
        {
            // Only stored and returned here; this class neither reads it nor applies it to the
            // page.
            get { return (string)GetValue(UserAgentProperty); }
            set { SetValue(UserAgentProperty, value); }
        }

        /// <summary>
        /// HttpAuthコマンドプロパティ
        /// </summary>
        public ICommand HttpAuthCommand
        {
            get { return (ICommand)GetValue(HttpAuthCommandProperty); }
            set { SetValue(HttpAuthCommandProperty, value); }
        }

        /// <summary>
        /// DLコマンドプロパティ
        /// </summary>
        public ICommand DownloadCommand
        {
            get { return (ICommand)GetValue(DownloadCommandProperty); }
            set { SetValue(DownloadCommandProperty, value); }
        }

        #endregion

        #region  公開メソッド

        /// <summary>
        /// PageLoadStartedをコマンドで通知する。
        /// </summary>
        public void OnPageLoadStarted(string url)
        {
            // A null command makes the ?. chain yield null, which ?? false turns into a skip, so
            // the call is ignored when nothing is bound.
            if (PageLoadStartedCommand?.CanExecute(url) ?? false)
            {
                PageLoadStartedCommand.Execute(url);
            }
        }

        /// <summary>
        /// PageLoadFinishedをコマンドで通知する。
        /// </summary>
        public void OnPageLoadFinished(string url, string content)
        {
            // A new WebPageData is built on every call, and the same instance goes to CanExecute
            // and Execute, so the command can inspect URL and content before deciding to run.
            var webPageData = new WebPageData { Url = url, Content = content };
            if (PageLoadFinishedCommand?.CanExecute(webPageData) ?? false)
            {
                PageLoadFinishedCommand.Execute(webPageData);
            }
        }

        /// <summary>
        /// OnReceivedHttpAuthRequestをコマンドで通知する。
        /// </summary>
        public void OnReceivedHttpAuthRequest(IHttpAuthHandler authHandler)
        {
            // The handler is passed through untouched; answering the request is left entirely to
            // the command.
            if (HttpAuthCommand?.CanExecute(authHandler) ?? false)
            {
                HttpAuthCommand.Execute(authHandler);
            }
        }

        /// <summary>
        /// OnDownloadStartをコマンドで通知する。
        /// </summary>
        public void OnDownloadStart(string url, string userAgent, string cookie, string mimeType)
        {
            // Packs the four download arguments into one DownloadData because ICommand takes a
            // single parameter; as in the other methods, nothing happens when no command is bound
            // or CanExecute returns false.
            var downloadData = new DownloadData { Url = url, UserAgent = userAgent, Cookie = cookie, MimeType = mimeType };
            if (DownloadCommand?.CanExecute(downloadData) ?? false)
            {
                DownloadCommand.Execute(downloadData);
            }
        }

        #endregion

    }
}

using System;
using System.Reactive.Subjects;
using DRARINIX.CustomViews;
using Reactive.Bindings;
using Xamarin.Forms;

namespace DRARINIX.Models
{
    /// <summary>
    /// Drives a web-view page, exposing a bindable source, a user agent, a scraping flag and an
    /// event subject. It takes load-start, load-finish, download and HTTP-auth callbacks from the
    /// view.
    /// </summary>
    public interface IDrarinixAddressPortabilitySettingPageModel : IDisposable
    {
        ReactiveProperty<bool> IsScraping { get; }
        Subject<AddressPortabilitySettingEvent> Subject { get; }

        ReactiveProperty<WebViewSource> WebSource { get; }
        ReactiveProperty<string> UserAgent { get; }

        void Initialize(bool isReProv);

        void OnDownloadStart(DownloadData data);

        void OnLoadStarted(string url);
        void OnLoadFinished(WebPageData pageData);

        void HandleHttpAuth(IHttpAuthHandler handler);
    }
}

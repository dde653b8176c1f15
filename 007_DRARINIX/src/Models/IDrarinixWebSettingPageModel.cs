/*
 * Web-setting page model that is initialized asynchronously and reports through Callback. It
 * exposes a source, user agent and loading flag, and receives page content when a load finishes.
 */
using System;
using System.Threading.Tasks;
using Reactive.Bindings;
using Xamarin.Forms;

namespace DRARINIX.Models
{
    public interface IDrarinixWebSettingPageModel : IDisposable
    {
        Task Initialize();
        IAccountSettingModelCallback Callback { get; set; }

        ReactiveProperty<WebViewSource> WebSource { get; }
        ReactiveProperty<string> UserAgent { get; }
        ReactiveProperty<bool> IsLoading { get; }

        void OnLoadStarted();

        void OnLoadFinished(string content);
    }
}

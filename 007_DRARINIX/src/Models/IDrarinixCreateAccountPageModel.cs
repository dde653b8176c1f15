/*
 * Drives the account-creation web view with a bindable source, user agent and loading flag. It
 * also exposes a combined mail address and flags for showing address or error confirmation. The
 * view forwards load events, HTTP auth and URLs, and ExecuteSelectableAction applies a chosen
 * CombinedSettingAction.
 */
using System;
using System.Threading.Tasks;
using DRARINIX.CustomViews;
using Reactive.Bindings;
using Xamarin.Forms;

namespace DRARINIX.Models
{
    public interface IDrarinixCreateAccountPageModel : IDisposable
    {
        Task Initialize();
        IAccountSettingModelCallback Callback { get; set; }

        ReactiveProperty<WebViewSource> WebSource { get; }
        ReactiveProperty<string> UserAgent { get; }
        ReactiveProperty<bool> IsLoading { get; }
        ReactiveProperty<string> CombiMailAddress { get; }
        ReactiveProperty<bool> IsAddressConfirmationVisible { get; }
        ReactiveProperty<bool> IsErrorConfirmationVisible { get; }

        void OnLoadStarted();

        void OnLoadFinished(string content);

        void HandleHttpAuth(IHttpAuthHandler handler);

        /// <summary>
        /// Returns a bool for each URL, which the view can use to decide whether to hand it to
        /// another app.
        /// </summary>
        bool ShouldOpenExternalApp(Uri url);

        Task ExecuteUrl(string url);

        void ExecuteSelectableAction(CombinedSettingAction action);
    }
}

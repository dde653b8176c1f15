/*
 * Sync-setting page model that reports progress through IsLoading and ends through the Canceled,
 * Error or Finished events. It raises WebAuthRequested with a base URL and data. Confirmation goes
 * through a settable async delegate that the page supplies.
 */
using System;
using System.Threading.Tasks;
using Reactive.Bindings;

namespace DRARINIX.Models
{
    public interface IAccountSyncSettingPageModel : IDisposable
    {
        ReactiveProperty<bool> IsLoading { get; }

        void Initialize();

        event Action Canceled;

        event Action<AccountSyncSettingErrorInfo> Error;

        event Action<AccountSyncSettingInfo> Finished;

        event WebAuthRequestHandler WebAuthRequested;

        SyncSettingConfirmHandler ConfirmSyncSettingAsync { get; set; }

        Task ExecuteUrl(string url);
    }

    public delegate void WebAuthRequestHandler(string baseUrl, string data);

    /// <summary>
    /// Returns a Task&lt;bool&gt; so the model can await the dialog answer.
    /// </summary>
    public delegate Task<bool> SyncSettingConfirmHandler(string message, string accept, string cancel);
}

/*
 * Declares a tabbed mail list's reactive title, plus calls for folder sync and for cancelling a
 * sent-error notification.
 */
using Reactive.Bindings;

namespace BelriVo.Core.UI.Models.MailListTabbed
{
    public interface IMailListTabbedPageModelAccessor
    {
        ReactiveProperty<string> Title { get; }

        void SyncFolderAppeared();

        void CancelSentErrorNotification();
    }
}

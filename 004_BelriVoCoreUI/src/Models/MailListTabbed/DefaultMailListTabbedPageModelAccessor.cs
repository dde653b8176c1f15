/*
 * Backs a tabbed mail list page that shows one folder of one account. The constructor resolves the
 * tab title once from the folder display resolver, and this class does not update Title
 * afterwards. Both actions resolve their services from the global dependency container when they
 * are called, so the container must be set up before either one runs.
 */
using BelriVo.Core.Behavior;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Notification;
using BelriVo.Core.UI.Dependency;
using Reactive.Bindings;
using Unity;

namespace BelriVo.Core.UI.Models.MailListTabbed
{
    public class DefaultMailListTabbedPageModelAccessor : IMailListTabbedPageModelAccessor
    {
        public IFolderDisplayResolver FolderDisplayResolver { get; }
        internal IAccount Account { get; }
        internal IFolder Folder { get; }

        public ReactiveProperty<string> Title { get; } = new ReactiveProperty<string>();

        public DefaultMailListTabbedPageModelAccessor(IAccount account, IFolder folder, IFolderDisplayResolver folderDisplayResolver)
        {
            Account = account;
            Folder = folder;
            FolderDisplayResolver = folderDisplayResolver;
            Title.Value = FolderDisplayResolver.GetDisplayName(Account, Folder);
        }
        public void SyncFolderAppeared()
        {
            // Flagged folders are not synced when the page appears; every other folder type asks
            // the sync behavior to sync it.
            if (Folder.FolderType != FolderType.Flagged)
            {
                DependencyManager.Instance.Container.Resolve<ISyncBehavior>().SyncFolderAppeared(Folder);
            }
        }
        public void CancelSentErrorNotification()
        {
            // 送信したのにSendフォルダに移動できなかったものと
            // 送信したのにSendフォルダから移動したことを確認できないお知らせを消す
            if (Folder.FolderType == FolderType.Sent)
            {
                var notificationService = DependencyManager.Instance.Container.Resolve<IPlatformNotificationService>();
                // Each container to cancel is identified only by the SentFail type and this
                // account; no folder or message is set on it.
                var sentByOtherFolderNotification = new NotificationContainerBuilder(NotificationType.SentFail)
                    .Account(Account)
                    .Build();
                notificationService.Cancel(sentByOtherFolderNotification);


                var noMoveSentMarkFolderNotification = new NotificationContainerBuilder(NotificationType.SentFail)
                    .Account(Account)
                    .Build();
                notificationService.Cancel(noMoveSentMarkFolderNotification);
            }
        }
    }
}

/*
 * Publishes data store changes through one Notify call per change kind: added, deleted, updated
 * and moved messages, and added, deleted and updated folders. Listeners register an
 * Action<DataStoreEventValue> with Subscribe and remove it with Unsubscribe. Deletions carry only
 * ids, while the other notifications carry models.
 */
using BelriVo.Core.Common.DataStore;
namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// Subscribe to data store change notifications.
    /// </summary>
    public interface IDataStoreMessagingCenter
    {
        void NotifyAddMessages(System.Collections.Generic.IList<IMessage> messages);

        void NotifyDeleteMessages(System.Collections.Generic.IList<long> messageIds);

        void NotifyUpdateMessages(System.Collections.Generic.IList<IMessage> messages);

        void NotifyMoveMessages(System.Collections.Generic.IList<IMessage> messages);

        void NotifyAddFolders(System.Collections.Generic.IList<IFolder> folders);

        void NotifyDeleteFolders(System.Collections.Generic.IList<long> folderIds);

        void NotifyUpdateFolders(System.Collections.Generic.IList<IFolder> folders);

        void Subscribe(System.Action<DataStoreEventValue> subScriber);

        void Unsubscribe(System.Action<DataStoreEventValue> subScriber);
    }
}

/*
 * Wraps an inner data store so that folder writes are first applied locally with remote sync
 * turned off. When syncRemote is true, the wrapper then records one sync operation per affected
 * folder through SyncOperationService and asks the connectivity service to schedule a
 * client-to-server pass. Read methods pass straight through to the inner store and rewrap each
 * returned folder as an Imap4Folder. The AccountId of _account tags every recorded folder
 * operation, and the constructor that takes only a store and a service sets _account to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Common.DataStore;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Connectivity;
using BelriVo.Core.Data;
using BelriVo.Core.Data.Models.SyncOperation;
using BelriVo.Core.Dependency;
using BelriVo.Core.DataStore.SyncOperation;
using BelriVo.Core.Logging;
using Unity;

namespace BelriVo.Core.DataStore.Imap4Store
{
    /// <summary>
    /// This class wraps BaseDataStore.
    /// This class calls methods from BaseDataStore with syncRemote=false
    /// and schedules ClientToServer for the recorded sync operations.
    /// </summary>
    public partial class Imap4DataStore : BaseDataStore
    {
        private const string TAG = nameof(Imap4DataStore);
        /// <summary>
        /// Receives every recorded sync operation; the public constructor creates its own instance,
        /// and the other constructors take one from the caller.
        /// </summary>
        private SyncOperationService _service { get; }
        /// <summary>
        /// Supplies the AccountId for folder operations, and the message methods compare it with
        /// the account argument before recording anything.
        /// </summary>
        private IAccount _account { get; }

        protected internal Imap4DataStore(IDataStore store, IAccount account, SyncOperationService service) : base(store)
        {
            _account = account;
            _service = service;
        }

        public Imap4DataStore(IDataStore store, IAccount account) : this(store, account, new SyncOperationService()) { }

        protected internal Imap4DataStore(IDataStore store, SyncOperationService service) : this(store, null, service) { }

        /// <summary>
        /// Resolves the connectivity service from the Unity container on every call; it is virtual,
        /// so a subclass can replace the scheduling.
        /// </summary>
        internal virtual void RequestClientToServer(IAccount account)
        {
            DependencyManager.Instance.Container.Resolve<IConnectivityService>().ScheduleClientToServer(account);
        }

        public override async Task<IList<IFolder>> CreateFolderAsync(IList<IFolder> data, bool syncRemote = false)
        {
            // ConvertImap4Folders is a lazy Select, so ToList fixes one set of Imap4Folder
            // instances that both the loop and the caller see.
            var folders = (await BaseStore.CreateFolderAsync(data, false)).ConvertImap4Folders().ToList();
            if (syncRemote)
            {
                foreach (var folder in folders)
                {
                    // Records one AddFolderOperation for each folder returned by the base store,
                    // identified by the folder's name.
                    await _service.AddSyncOperationAsync(_account, new AddFolderOperation(_account.AccountId, folder.FolderName));
                }
                // Scheduled once after all operations are recorded, and also when the base store
                // returned no folders.
                RequestClientToServer(_account);
            }

            return folders;
        }

        public override async Task<IList<IFolder>> GetFolderListAsync(IAccount account)
        {
            return (await BaseStore.GetFolderListAsync(account)).ConvertImap4Folders().ToList();
        }

        public override async Task<IList<IFolder>> GetFolderListAsync(IList<long> folderIds)
        {
            return (await BaseStore.GetFolderListAsync(folderIds)).ConvertImap4Folders().ToList();
        }

        public override async Task<IFolder> GetFolderAsync(long folderId)
        {
            var folder = await BaseStore.GetFolderAsync(folderId);
            return folder == null ? null : new Imap4Folder(folder);
        }

        public override async Task<DeleteFolderResult> DeleteFolderAsync(IList<long> folderIds, bool syncRemote = false)
        {
            // Read before the delete so that the folder names are still available to build the
            // DeleteFolderOperations.
            var folders = await BaseStore.GetFolderListAsync(folderIds);
            var deleteResult = await BaseStore.DeleteFolderAsync(folderIds, false);
            if (syncRemote)
            {
                foreach (var folder in folders)
                {
                    // Only folders that the base store reports as actually deleted get an
                    // operation, so requested ids that were not deleted are skipped.
                    if (deleteResult.FolderIds.Contains(folder.FolderId))
                    {
                        await _service.AddSyncOperationAsync(_account, new DeleteFolderOperation(_account.AccountId, folder.FolderName));
                    }
                }
                RequestClientToServer(_account);
            }

            return deleteResult;
        }

        public override async Task<IFolder> RenameFolderAsync(IFolder folder, string newFolderName, bool syncRemote = false)
        {
            var imap4Folder = await BaseStore.RenameFolderAsync(folder, newFolderName, false);
            if (syncRemote && imap4Folder != null)
            {
                // The rename is recorded as a folder move with no messages, from the argument's
                // current tag to a tag with the same FolderId and the new name.
                var newTag = new FolderTag(folder.FolderId, newFolderName);
                var operation = new MoveFolderOperation(_account.AccountId, Array.Empty<MessageTag>(), folder.ToFolderTag(), newTag);
                await _service.AddSyncOperationAsync(_account, operation);
                RequestClientToServer(_account);
            }
            // A null result from the base store means nothing was recorded or scheduled, and null
            // is returned.
            return imap4Folder == null ? null : new Imap4Folder(imap4Folder);
        }

        public override async Task<IList<IFolder>> UpdateRemoteUnreadCountAsync(IList<IFolder> folderList, IList<int> remoteUnreadCountList)
        {
            return (await BaseStore.UpdateRemoteUnreadCountAsync(folderList, remoteUnreadCountList)).ConvertImap4Folders().ToList();
        }

        public override async Task<IFolder> UpdateIsMailGroupModeOnFolderAsync(long folderId, bool isMailGroupMode)
        {
            return new Imap4Folder(await BaseStore.UpdateIsMailGroupModeOnFolderAsync(folderId, isMailGroupMode));
        }
    }
}

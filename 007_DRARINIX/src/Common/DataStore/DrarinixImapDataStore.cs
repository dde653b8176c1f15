/*
 * Extends the IMAP data store so that changes touching a DRARINIX_BACKUP folder refresh the stored
 * backup info. Each overridden operation first runs the base implementation. It then looks up the
 * affected folders and, if any is a backup folder, writes a backup record stamped with the current
 * time in Unix milliseconds. Delete, move and copy await that step before returning. Flag updates
 * and adds run it on the thread pool without waiting. Flag updates only count when a message's
 * read state actually changes, which is checked against the local data service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using BelriVo.Core;
using BelriVo.Core.Connectivity;
using BelriVo.Core.Data;
using BelriVo.Core.DataStore;
using BelriVo.Core.DataStore.Imap4Store;
using BelriVo.Core.DataStore.SyncOperation;
using BelriVo.Core.Datastore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Utility;
using Unity;

namespace DRARINIX.Common.DataStore
{
    public class DrarinixImapDataStore : Imap4DataStore
    {
        #region privateフィールド

        /// <summary>
        /// Read only by UpdateMessageFlagsRx, to get each message's read state as stored before the
        /// update.
        /// </summary>
        private ILocalDataService _localDataService { get; }

        #endregion privateフィールド

        #region コンストラクタ

        /// <summary>
        /// Initializes a new instance of the <see cref="DrarinixImapDataStore"/> class.
        /// コンストラクタ
        /// </summary>
        /// <param name="store">ローカルSQLiteデータストア</param>
        /// <param name="account">アカウント情報</param>
        /// <param name="service">同期操作エンジン</param>
        public DrarinixImapDataStore(IDataStore store, IAccount account, SyncOperationService service)
            : base(store, account, service)
        {
            // Both public constructors build this service from the shared encryption key provider
            // and HTML utility proxy instances.
            _localDataService = new LocalDataService(
                   BelriVo.Core.Common.Encryption.EncryptionKeyProvider.Instance,
                   HtmlUtilityProxy.Instance);
        }

        public DrarinixImapDataStore(IDataStore store, IAccount account)
            : this(store, account, new SyncOperationService())
        {
        }

        #endregion コンストラクタ

        #region internalコンストラクタ

        /// <summary>
        /// Leaves the account null when it reaches the base constructor.
        /// </summary>
        internal DrarinixImapDataStore(IDataStore store, SyncOperationService service)
          : this(store, null, service)
        {
        }

        /// <summary>
        /// The store is wrapped in DrarinixLocalDataStore, and the given local data service replaces
        /// the one built from the encryption key provider.
        /// </summary>
        internal DrarinixImapDataStore(
            ILocalDataService service,
            IDataStore store
        ) : base(new DrarinixLocalDataStore(store), new SyncOperationService())
        {
            _localDataService = service;
        }

        #endregion internalコンストラクタ

        #region クラウドバックアップメソッド

        internal virtual void RequestClientToServer(IAccount account)
        {
            // The connectivity service is resolved from the container on every call rather than
            // held in a field.
            DependencyManager.Instance.Container.Resolve<IConnectivityService>()
                             .ScheduleClientToServer(account);

        }

        #endregion クラウドバックアップメソッド

        #region クラウドバックアップラッパーメソッド

        /// <inheritdoc />
        public override IObservable<IMessage> UpdateMessageFlagsRx(IList<IFlagsContainer> flagsContainers, bool syncRemote = false)
        {
            // The base call runs first, and its observable is returned held back until the stored
            // read states below have been read. The backup check runs separately on the thread
            // pool, and the caller never waits for it.
            var result = base.UpdateMessageFlagsRx(flagsContainers, syncRemote);
            // Containers without a read value are dropped, so changing other flags never triggers
            // a backup update.
            var msgIds = flagsContainers
                .Where(f => f.Read.HasValue)
                .Select(f => f.MessageId).ToList();
            // The returned update waits for this read, so it gets the read states from before the update.
            var storedMessages = Task.Run(() => _localDataService.GetMessageRx(msgIds, null).ToEnumerable().ToList());
            // 非同期実行
            Task.Run(async () => {
                var flagContainers = flagsContainers.Where(f => f.Read.HasValue).ToList();
                // With no read changes, no folder lookup or backup update happens, although the
                // stored-message read still runs.
                if (msgIds.Any())
                {
                    var messages = await storedMessages;

                    // Pairs each container with its stored message by MessageId and keeps the
                    // folder only when the read state differs. For example, Read=true against
                    // stored false keeps the folder, and true against true drops it. Messages
                    // missing from storage drop out of the join, and Distinct collapses repeated
                    // folder ids.
                    var folderIds = flagContainers.Join(messages, flags => flags.MessageId, msgs => msgs.MessageId, (flags, msgs) => new
                    {
                        NewStatus = flags.Read.Value,
                        OldStatus = msgs.Read,
                        flags.FolderId,
                    }).ToList().Where(f => f.NewStatus != f.OldStatus
                    ).Select(f => f.FolderId).Distinct().ToList();
                    var folders = await GetFolderListAsync(folderIds);
                    if (folders.Any(arg => arg.FolderType == FolderType.DRARINIX_BACKUP))
                    {
                        await UpdateBackupInfoAsync();
                    }
                }
            });
            // The stored-message list itself is discarded here, because it only decides when the
            // base observable is subscribed.
            return Observable.FromAsync(() => storedMessages).SelectMany(_ => result);
        }

        public override async Task<IList<long>> DeleteMessagesAsync(
            IAccount account,
            IList<IMessage> messages,
            bool syncRemote = false)
        {
            // The base delete completes before folders are checked, so the backup stamp follows
            // the deletion.
            var ret = await base.DeleteMessagesAsync(account, messages, syncRemote);
            // Folders are resolved from the deleted messages' own FolderId values.
            var folders = await GetFolderListAsync(messages.Select(arg => arg.FolderId).ToList());
            if (folders.Any(arg => arg.FolderType == FolderType.DRARINIX_BACKUP))
            {
                // BelriVo.Core.Extension.MessageExtension.DeduceState関数では
                // バックアップで削除された場合、DB保存をスキップするようにしており
                // 先に再取得の必要はない。
                await UpdateBackupInfoAsync();
            }
            return ret;
        }

        public override async Task<IList<IMessage>> MoveMessageAsync(
            IAccount account,
            IList<IMessage> messages,
            IFolder dstFolder,
            bool syncRemote = false,
            ClearUidFlag clearUidFlag = ClearUidFlag.NotClear,
            IFilterConditionContainer container = null,
            BelriVo.Core.Data.Models.SyncOperation.ICustomMoveOperation operation = null)
        {
            var ret = await base.MoveMessageAsync(account, messages, dstFolder, syncRemote, clearUidFlag, container, operation);
            var srcFolders = await GetFolderListAsync(messages.Select(arg => arg.FolderId).ToList());
            // A move counts when either the destination or any source folder is a backup folder,
            // so moving messages out of a backup folder also refreshes it.
            if (dstFolder.FolderType == FolderType.DRARINIX_BACKUP || srcFolders.Any(arg => arg.FolderType == FolderType.DRARINIX_BACKUP))
            {
                await UpdateBackupInfoAsync();
            }
            return ret;
        }

        public override async Task<IList<IMessage>> CopyMessageAsync(
            IAccount account,
            IList<IMessage> messages,
            IFolder dstFolder,
            CancellationToken token,
            bool syncRemote = false)
        {
            var ret = await base.CopyMessageAsync(account, messages, dstFolder, token, syncRemote);
            // Only the destination is checked, and an empty result from the base copy skips the
            // update even for a backup folder.
            if (dstFolder.FolderType == FolderType.DRARINIX_BACKUP && ret.Any())
            {
                // クラウドバックアップ更新
                await UpdateBackupInfoAsync();
            }
            return ret;
        }

        public override IObservable<IMessage> AddMessageRx(IAccount account, IList<IMessage> originalMessages, bool syncRemote = false)
        {
            var result = base.AddMessageRx(account, originalMessages, syncRemote);
            // 非同期実行
            Task.Run(async () => {
                // Uses the FolderId on the messages passed in, not on anything the base add
                // returns.
                var folders = await GetFolderListAsync(originalMessages.Select(arg => arg.FolderId).ToList());
                if (folders.Any(arg => arg.FolderType == FolderType.DRARINIX_BACKUP))
                {
                    await UpdateBackupInfoAsync();
                }
            });
            return result;
        }

        /// <summary>
        /// Builds a record with only TargetLastUpdateDate set, taken from local DateTime.Now and
        /// converted to Unix milliseconds. It then passes the record to the UpdateBackupInfoAsync
        /// overload that takes an IBackupInfo.
        /// </summary>
        private async Task UpdateBackupInfoAsync()
        {
            IBackupInfo backupInfo = new BelriVo.Core.Common.DataStore.LocalStore.LocalBackupInfo(
                new BackupInfoData
                {
                    TargetLastUpdateDate = DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(DateTime.Now),
                });
            await UpdateBackupInfoAsync(backupInfo);
        }
        #endregion//クラウドバックアップラッパーメソッド

    }
}

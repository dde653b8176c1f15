/*
 * Extends the local message store so that any change touching a half-backup folder also stamps the
 * backup info with the current time. Each override first runs the base operation. It then resolves
 * the affected folder ids through GetFolderListAsync and calls UpdateBackupInfoAsync if any of
 * those folders, or the destination, is HalfBackup. The observable-returning overrides run this
 * check in a fire-and-forget Task.Run and return the base observable at once. The Task-returning
 * overrides await the stamp before they return.
 */
using BelriVo.Core;
using BelriVo.Core.Common.Encryption;
using BelriVo.Core.Data;
using BelriVo.Core.Data.Models;
using BelriVo.Core.DataStore;
using BelriVo.Core.Datastore;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace DRARINIX.Common.DataStore
{
    /// <summary>
    /// ローカルDataStore
    /// </summary>
    public class DrarinixArchiveLocalDataStore : DrarinixLocalDataStore
    {
        /// <summary>
        /// Read only in UpdateMessageFlagsRx, to fetch the stored read state of the messages being
        /// updated.
        /// </summary>
        private ILocalDataService _localDataService { get; }

        public DrarinixArchiveLocalDataStore(IDataStore store) : base(store)
        {
            // The public constructor builds its own service from the shared encryption-key and
            // HTML helper instances.
            _localDataService = new LocalDataService(EncryptionKeyProvider.Instance, HtmlUtilityProxy.Instance);
        }

        /// <summary>
        /// Unlike the public constructor, this one takes the service from its caller and wraps the
        /// store in a new DrarinixLocalDataStore before passing it to the base.
        /// </summary>
        internal DrarinixArchiveLocalDataStore(ILocalDataService service, IDataStore store) : base(new DrarinixLocalDataStore(store))
        {
            _localDataService = service;
        }

        /// <summary>
        /// 指定されたIMessageのフラグ情報を非同期に書き換える
        /// </summary>
        /// <param name="flagsContainers">更新対象のIFlagsContainer一覧</param>
        /// <param name="syncRemote">
        /// 書き換え後にリモートに同期を取る場合はtrueを指定する、
        /// ここはつどデフォルトがfalseなので
        /// </param>
        /// <returns></returns>
        public override IObservable<IMessage> UpdateMessageFlagsRx(IList<IFlagsContainer> flagsContainers, bool syncRemote = false)
        {
            // The task below is not tied to rst and runs whether or not rst is ever subscribed, so
            // the stored state it reads is not ordered against this update.
            var rst = base.UpdateMessageFlagsRx(flagsContainers, syncRemote);

            _ = Task.Run(async () =>
            {
                // Only containers with a Read value take part, so flag changes that leave Read
                // null never trigger a backup stamp.
                List<long> ids = flagsContainers.Where(f => f.Read.HasValue).Select(f => f.MessageId).ToList();
                List<IFlagsContainer> rvFlags = flagsContainers.Where(f => f.Read.HasValue).ToList();

                // メッセージが一件でもある場合
                if (ids.Any())
                {
                    // ToEnumerable blocks this background thread while it enumerates the stored
                    // messages.
                    IEnumerable<MessageData> msgs = _localDataService.GetMessageRx(ids).ToEnumerable();

                    // Pairs each container with its stored message by id and keeps the folders
                    // where the requested read state differs from the stored one. For example,
                    // container {MessageId 5, Read true, FolderId 2} against stored message 5 with
                    // Read false yields folder 2, while a stored Read of true drops it. Distinct
                    // collapses repeated folder ids.
                    List<long> halfBackupIds = rvFlags
                                                              .Join(msgs, flags => flags.MessageId, msg => msg.MessageId,
                                                                    (flags, msg) => { return new { Read = flags.Read.Value, MsgsRead = msg.Read, FolderId = flags.FolderId }; })
                                                              .Where(f => f.Read != f.MsgsRead)
                                                              .Select(f => f.FolderId)
                                                              .Distinct().ToList();
                    // The stamp is written only if at least one of those changed folders is a
                    // half-backup folder.
                    if ((await base.GetFolderListAsync(halfBackupIds))
                        .Any(arg => arg.FolderType == FolderType.HalfBackup))
                    {
                        await UpdateBackupInfoAsync();
                    }
                }
            });

            return rst;
        }

        /// <summary>
        /// メッセージを削除する
        /// </summary>
        /// <param name="account">メッセージ削除を行うアカウント情報</param>
        /// <param name="messages">削除するメッセージリスト</param>
        /// <param name="syncRemote">リモートの同期を行うかどうか</param>
        /// <returns>削除結果</returns>
        public override async Task<IList<long>> DeleteMessagesAsync(IAccount account, IList<IMessage> messages, bool syncRemote = false)
        {
            var ret = await base.DeleteMessagesAsync(account, messages, syncRemote);
            // Uses the FolderId values of the messages as passed in, and checks them only after
            // the base delete has finished.
            if ((await base.GetFolderListAsync(messages.Select(arg => arg.FolderId).ToList()))
                .Any(arg => arg.FolderType == FolderType.HalfBackup))
            {
                await UpdateBackupInfoAsync();
            }
            return ret;
        }

        /// <summary>
        /// メッセージを移動する
        /// </summary>
        /// <param name="account">アカウント情報</param>
        /// <param name="messages">移動前のメッセージリスト 移動前のメッセージにUIDがないと移動される</param>
        /// <param name="dstFolder">移動先のフォルダ</param>
        /// <param name="syncRemote">リモートの同期を行うかどうか</param>
        /// <returns>移動後のメッセージ</returns>
        public override async Task<IList<IMessage>> MoveMessageAsync(IAccount account, IList<IMessage> messages, IFolder dstFolder, bool syncRemote = false,
                                                                     ClearUidFlag clearUidFlag = ClearUidFlag.AlwaysClear,
                                                                     IFilterConditionContainer container = null,
                                                                     BelriVo.Core.Data.Models.SyncOperation.ICustomMoveOperation operation = null)
        {
            var ret = await base.MoveMessageAsync(account, messages, dstFolder, syncRemote, clearUidFlag, container, operation);
            // Looks up the source folders from the messages as they were before the move, so
            // moving into or out of a half-backup folder both trigger the stamp.
            var folderList = await base.GetFolderListAsync(messages.Select(arg => arg.FolderId).ToList());
            if (dstFolder.FolderType == FolderType.HalfBackup ||
                folderList.Any(arg => arg.FolderType == FolderType.HalfBackup))
            {
                await UpdateBackupInfoAsync();
            }
            return ret;
        }

        /// <summary>
        /// メッセージをコピーする
        /// </summary>
        /// <param name="account">アカウント情報</param>
        /// <param name="messages">コピー前のメッセージリスト</param>
        /// <param name="dstFolder">コピー先のフォルダ</param>
        /// <param name="token">キャンセルトークン</param>
        /// <param name="syncRemote">リモートの同期を行うかどうか</param>
        /// <returns>コピーされたメッセージ一覧</returns>
        public override async Task<IList<IMessage>> CopyMessageAsync(IAccount account, IList<IMessage> messages, IFolder dstFolder, System.Threading.CancellationToken token, bool syncRemote = false)
        {
            var ret = await base.CopyMessageAsync(account, messages, dstFolder, token, syncRemote);
            // For a copy only the destination matters, and an empty copy result skips the stamp.
            if (dstFolder.FolderType == FolderType.HalfBackup && ret.Any())
            {
                await UpdateBackupInfoAsync();
            }
            return ret;
        }

        /// <summary>
        /// メッセージを追加する
        /// </summary>
        /// <param name="account">アカウント情報</param>
        /// <param name="originalMessages">追加対象のメッセージリスト</param>
        /// <param name="syncRemote">リモートの同期を行うかどうか</param>
        /// <returns>DBに登録されたメッセージ</returns>
        public override IObservable<IMessage> AddMessageRx(IAccount account, IList<IMessage> originalMessages, bool syncRemote = false)
        {
            var rst = base.AddMessageRx(account, originalMessages, syncRemote);

            _ = Task.Run(async () =>
            {
                // The folder ids come from originalMessages, not from the messages the base
                // observable emits.
                if ((await base.GetFolderListAsync(originalMessages.Select(arg => arg.FolderId).ToList()))
                        .Any(arg => arg.FolderType == FolderType.HalfBackup))
                {
                    await UpdateBackupInfoAsync();
                }
            });

            return rst;
        }

        /// <summary>
        /// ハーフバックアップ情報更新
        /// </summary>
        /// <returns></returns>
        private async Task UpdateBackupInfoAsync()
        {
            // TargetLastUpdateDate is DateTime.Now, the local clock, converted to Unix
            // milliseconds and handed to the inherited overload that takes a LocalBackupInfo.
            await UpdateBackupInfoAsync(
                new BelriVo.Core.Common.DataStore.LocalStore.LocalBackupInfo(
                    new BelriVo.Core.Data.BackupInfoData
                    {
                        TargetLastUpdateDate = BelriVo.Core.Utility.DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(DateTime.Now)
                    }));
        }
    }
}

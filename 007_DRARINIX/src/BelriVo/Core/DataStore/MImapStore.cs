/*
 * Wraps a base data store for MImap accounts, with three roles. Folder results are rewrapped as
 * MImapFolder, so configuration folders report IsSyncEnabled false. UID bookkeeping and mail-body
 * storage are delegated to _localDataService. Message and settings changes refresh a backup
 * last-update timestamp through UpdateBackupInfoAsync. Add, flag, delete, move, copy and
 * draft-update overrides call the base store and decide from folder types whether to refresh.
 * Drafts folders and folders that cannot be found are not backup targets. Some of this work runs
 * in unawaited Task.Run blocks, so callers get their result before notifications or the timestamp
 * are written.
 */
using System;
namespace BelriVo.Core.DataStore
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive;
    using System.Reactive.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using BelriVo.Core.Common.DataStore;
    using BelriVo.Core.Common.DataStore.LocalStore;
    using BelriVo.Core.Common.Encryption;
    using BelriVo.Core.Common.Protocol;

    using BelriVo.Core;
    using BelriVo.Core.Data;
    using BelriVo.Core.Data.Models;
    using BelriVo.Core.Data.Models.SyncOperation;
    using BelriVo.Core.Datastore;
    using BelriVo.Core.Logging;
    using BelriVo.Core.Utility;

    /// <summary>
    /// mImap　DataStore
    /// </summary>
    public class MImapStore : BaseDataStore
    {
        /// <summary>
        /// Log tag passed to Logging.Error in CopyMessageAsync.
        /// </summary>
        private const string TAG = "MImapStore";

        /// <summary>
        /// localdataserviceのインタフェース
        /// </summary>
        private ILocalDataService _localDataService { get; }

        /// <summary>
        /// Messaging Center Service 用 Interface
        /// </summary>
        private IDataStoreMessagingCenter _messagingCenter { get; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="store">データの更新通知基盤</param>
        public MImapStore(IDataStore store) : base(store)
        {
            // Builds its own local data service from the encryption key provider and the HTML
            // proxy singleton. This instance is not handed to the store.
            this._localDataService = new LocalDataService(EncryptionKeyProvider.Instance, HtmlUtilityProxy.Instance);
            this._messagingCenter = new DataStoreMessagingCenter();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MImapStore() : this(new DrarinixLocalDataStore(new LocalDataStore()))
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="service">localdataserviceのインタフェース。</param>
        internal MImapStore(ILocalDataService service) : this(service, new DrarinixLocalDataStore(new LocalDataStore(service)), new DataStoreMessagingCenter())
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="store">データの更新通知基盤</param>
        /// <param name="service">localdataservice</param>
        /// <param name="messagingCenter">MessagingCenter</param>
        internal MImapStore(ILocalDataService service, IDataStore store, IDataStoreMessagingCenter messagingCenter) : base(new DrarinixLocalDataStore(store))
        {
            // When reached from the service-only constructor, the same service instance also backs
            // that LocalDataStore. The store is then wrapped in DrarinixLocalDataStore both there
            // and in this constructor's base call.
            this._localDataService = service;
            _messagingCenter = messagingCenter;
        }

        /// <summary>
        /// フォルダ作成
        /// </summary>
        /// <param name="data">フォルダ</param>
        /// <param name="syncRemote">リモートと同期するかどうか</param>
        public override async Task<IList<IFolder>> CreateFolderAsync(IList<IFolder> data, bool syncRemote = false)
        {
            // syncRemote is not forwarded; the base store is always asked for a local-only create.
            // Results are rewrapped as MImapFolder.
            return (await this.BaseStore.CreateFolderAsync(data, false)).ConvertMImapFolders().ToList();
        }

        /// <summary>
        /// フォルダ取得
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <returns>フォルダ一覧</returns>
        public override async Task<IList<IFolder>> GetFolderListAsync(IAccount account)
        {
            // Every listed folder is rewrapped, so IsSyncEnabled is false for ConfigurationFolder
            // entries.
            return (await this.BaseStore.GetFolderListAsync(account)).ConvertMImapFolders().ToList();
        }

        /// <summary>
        /// フォルダ取得
        /// </summary>
        /// <param name="folderIds">フォルダIDリスト</param>
        /// <returns>フォルダ</returns>
        public override async Task<IList<IFolder>> GetFolderListAsync(IList<long> folderIds)
        {
            return (await this.BaseStore.GetFolderListAsync(folderIds)).ConvertMImapFolders().ToList();
        }

        /// <summary>
        /// フォルダ取得
        /// </summary>
        /// <param name="folderId">フォルダID</param>
        /// <returns>フォルダ</returns>
        public override async Task<IFolder> GetFolderAsync(long folderId)
        {
            var ret = await BaseStore.GetFolderAsync(folderId);
            // A null result from the base store passes through as null; only found folders are
            // wrapped.
            return ret == null ? null : (IFolder)new MImapFolder(ret);
        }

        /// <summary>
        /// フォルダ名変更
        /// </summary>
        /// <param name="folder">フォルダ</param>
        /// <param name="newFolderName">新しいフォルダ名</param>
        /// <param name="syncRemote">リモートと同期するかどうか</param>
        public override async Task<IFolder> RenameFolderAsync(IFolder folder, string newFolderName, bool syncRemote = false)
        {
            // As with create, the rename is always local-only, whatever syncRemote says.
            var ret = await this.BaseStore.RenameFolderAsync(folder, newFolderName, false);
            return ret == null ? null : (IFolder)new MImapFolder(ret);
        }

        /// <summary>
        /// IMAPのフォルダに対して
        /// 未読数をアップデートし、MImapのフォルダとして返す。
        /// </summary>
        /// <param name="folderList">フォルダリスト</param>
        /// <param name="remoteUnreadCountList">再受信による未読数のリスト</param>
        /// <returns>フォルダリスト</returns>
        public override async Task<IList<IFolder>> UpdateRemoteUnreadCountAsync(IList<IFolder> folderList, IList<int> remoteUnreadCountList)
        {
            return (await this.BaseStore.UpdateRemoteUnreadCountAsync(folderList, remoteUnreadCountList)).ConvertMImapFolders().ToList();
        }

        /// <summary>
        /// メールグループ化スレッド表示フラグ更新
        /// </summary>
        /// <param name="folderId">フォルダID</param>
        /// <param name="isMailGroupMode">メールグループ化スレッド表示フラグ</param>
        /// <returns>メールグループ化設定を反映済のフォルダ</returns>
        public override async Task<IFolder> UpdateIsMailGroupModeOnFolderAsync(long folderId, bool isMailGroupMode)
        {
            return new MImapFolder(await this.BaseStore.UpdateIsMailGroupModeOnFolderAsync(folderId, isMailGroupMode));
        }

        public override async Task<ISettings> UpdateSettingsDataAsync(ISettingsContainer settingsContainer)
        {
            // The base update runs first and its result is returned unchanged. If it throws, no
            // backup timestamp is written.
            var ret = await base.UpdateSettingsDataAsync(settingsContainer);
            await UpdateBackupInfoAsync();
            return ret;
        }

        public bool AppendMailBody(long msgId, byte[] body, bool brokenTail)
        {
            // Fetched once, then converted again at each use: once for the append and once per
            // attachment update in the background task.
            var filterConditionContainer = GetFilterConditionContainer();
            var ret = _localDataService.AppendMailBody(msgId, body, brokenTail, filterConditionContainer.ToFilterConditionContainer());
            // Follow-up work starts only after a successful append. It is not awaited, so the
            // caller gets ret before attachments, notifications or backup info are updated.
            if (ret)
            {
                Task.Run(
                    async () =>
                        {
                            // Rereads the just-appended message so its attachments can be checked
                            // against the body decoded as UTF-8.
                            var messages = (await GetMessageRx(new[] { msgId }).ToList()).ToList();
                            foreach (var attachment in from message in messages from attachment in message.Attachment where MessageParser.IsUnusedInlineAttachment(attachment, System.Text.Encoding.UTF8.GetString(body, 0, body.Length)) select attachment)
                            {
                                // Attachments the parser judges to be unused inline parts get
                                // their type set to 0 in the local store.
                                await this._localDataService.UpdateAttachmentTypeAsync(attachment.Url, 0, filterConditionContainer.ToFilterConditionContainer());
                            }
                            // Read again so the notification carries the attachment types updated
                            // above rather than the first read.
                            var result = (await GetMessageRx(new[] { msgId }).ToList()).ToList();
                            _messagingCenter.NotifyUpdateMessages(result);
                            // No timestamp is written when the message cannot be found or sits in
                            // a Drafts folder.
                            await UpdateBackupInfoByMessageIdAsync(msgId);
                        });
            }

            return ret;
        }

        public long GetFetchingUid()
        {
            return _localDataService.GetFetchingUid();
        }

        public long GetLatestUid()
        {
            return _localDataService.GetLatestUid();
        }

        public bool SetLatestUid(long uid)
        {
            return _localDataService.SetLatestUid(uid);
        }

        public bool ClearLatestUid()
        {
            return _localDataService.ClearLatestUid();
        }

        public long GetUnfetchedUid()
        {
            return _localDataService.GetUnfetchedUid();
        }
        public bool RegisterFetchingUid(long uid)
        {
            return _localDataService.RegisterFetchingUid(uid);
        }

        public bool RegisterUnfetchedUid(IAccount account, long uid)
        {
            // UID records are scoped by account id together with the account's ReceiveUserName.
            return _localDataService.RegisterUnfetchedUid(account.AccountId, uid, account.ReceiveUserName);
        }

        public bool GetIsExistingUid(IAccount account, long uid)
        {
            // Uses the same account id plus ReceiveUserName scope as RegisterUnfetchedUid.
            return _localDataService.GetIsExistingUid(account.AccountId, uid, account.ReceiveUserName);
        }

        public byte[] GetMdbMailBodyLocation(long msgId)
        {
            return _localDataService.GetMailBodyLocation(msgId);
        }

        public void SetRestMainOnRealServer(bool hasRest)
        {
            _localDataService.SetRestMainOnRealServer(hasRest);
        }

        public long? GetSignalUid()
        {
            // A null result from the service is passed through to the caller unchanged.
            return _localDataService.GetSignalUid();
        }
        public void SetSignalUid(long signalUid)
        {
            _localDataService.SetSignalUid(signalUid);
        }

        public override IObservable<IMessage> AddMessageRx(IAccount account, IList<IMessage> originalMessages, bool syncRemote = false)
        {
            // Collects this call's emitted messages so Finally can tell whether anything was
            // added.
            var result = new List<IMessage>();

            return base.AddMessageRx(account, originalMessages, syncRemote)
                       .Do(
                           obj =>
                               {
                                   result.Add(obj);
                                   // Each emitted message overwrites the stored latest uid, so the
                                   // last one emitted wins. For example, emissions with uids 5, 9,
                                   // 7 leave 7.
                                   SetLatestUid(obj.Uid);
                               })
                       .Finally(
                           () =>
                           {
                               // Finally runs on completion, error or unsubscription. The
                               // timestamp is refreshed in the background only if at least one
                               // message came through, so an empty add or an immediate failure
                               // writes nothing.
                               if (result.Any())
                               {
                                   Task.Run(
                                       async () =>
                                       {
                                           await UpdateBackupInfoAsync();
                                       });
                               }
                           });
        }

        public override IObservable<IMessage> UpdateMessageFlagsRx(IList<IFlagsContainer> flagsContainers, bool syncRemote = false)
        {
            // The read-state check runs unawaited in the background, while the base flag update is
            // returned to the caller at once.
            if (flagsContainers.Any()) 
            {
                Task.Run(async () =>
                {
                    // Only containers that set a read state count. Other flag changes never
                    // refresh backup info.
                    var readMessageIds = flagsContainers
                        .Where(f => f.Read.HasValue)
                        .Select(f => f.MessageId)
                        .ToList();

                    var readMessageFlags = flagsContainers
                        .Where(f => f.Read.HasValue).ToList();
                    if (readMessageIds.Any())
                    {
                        var messageData = _localDataService.GetMessageRx(readMessageIds, null);
                        var list = messageData.ToEnumerable();

                        // Pairs each requested read state with the stored message and keeps the
                        // folders where the two differ. For example, message 10 requested
                        // Read=true while stored Read=false in folder 3 yields folder 3. A message
                        // already in the requested state yields nothing, and messages missing from
                        // the store drop out of the join.
                        var targetData = readMessageFlags.Join(
                            list,
                            flags => flags.MessageId,
                            msgs => msgs.MessageId,
                            (flags, msgs) => new { Value = flags.Read.Value, msgs.Read, flags.FolderId })
                            .ToList()
                            .Where(f => f.Value != f.Read)
                            .Select(f => f.FolderId)
                            .Distinct();

                        foreach (var id in targetData)
                        {
                            // One refresh is enough, so the loop stops at the first changed folder
                            // that exists and is not Drafts.
                            if (await IsBackupTargetFolder(id))
                            {
                                await UpdateBackupInfoAsync();
                                break;
                            }
                        }
                    }
                });
            }
            return base.UpdateMessageFlagsRx(flagsContainers, syncRemote);
        }

        public override async Task<IList<long>> DeleteMessagesAsync(IAccount account, IList<IMessage> messages, bool syncRemote = false)
        {
            // The backup check and timestamp write happen before the base delete runs. The
            // timestamp is therefore written even if that delete then fails.
            var messageFolders = messages.Select(m => m.FolderId).Distinct().ToList();
            if (messageFolders.Count > 0)
            {
                foreach (var id in messageFolders)
                {
                    if (await IsBackupTargetFolder(id))
                    {
                        await UpdateBackupInfoAsync();
                        break;
                    }
                }
            }
            return await base.DeleteMessagesAsync(account, messages, syncRemote);
        }

        public override async Task<IList<IMessage>> MoveMessageAsync(IAccount account, IList<IMessage> messages, IFolder dstFolder, bool syncRemote = false, ClearUidFlag clearUidFlag = ClearUidFlag.All, IFilterConditionContainer container = null, ICustomMoveOperation operation = null)
        {
            var update = false;

            // Moving anything into Drafts always refreshes backup info.
            if (dstFolder.FolderType == FolderType.Drafts)
            {
                update = true;
            }
            else
            {
                var movedMessageFolders = messages.Select(f => f.FolderId).Distinct().ToList();

                foreach (var id in movedMessageFolders)
                {
                    // Otherwise a refresh happens only if some source folder is not a backup
                    // target, meaning a Drafts folder or one that cannot be found. For example,
                    // Drafts to Inbox refreshes, while Inbox to another non-Drafts folder does
                    // not.
                    if (await IsBackupTargetFolder(id) == false)
                    {
                        update = true;
                        break;
                    }
                }
            }
            if (update)
            {
                await UpdateBackupInfoAsync();
            }
            return await base.MoveMessageAsync(account, messages, dstFolder, syncRemote, ClearUidFlag.All, container, operation);
        }

        public override async Task<IList<IMessage>> CopyMessageAsync(IAccount account, IList<IMessage> messages, IFolder dstFolder, CancellationToken token, bool syncRemote = false)
        {
            IList<IMessage> ret = new List<IMessage>();
            try
            {
                // Exceptions from the copy or the timestamp update are logged and swallowed. The
                // caller then gets the empty list, or the copied list if only the timestamp update
                // failed.
                ret = await base.CopyMessageAsync(account, messages, dstFolder, token, syncRemote);
                if (ret != null && ret.Count > 0)
                {
                    // Refreshes only when the copy produced at least one message.
                    await UpdateBackupInfoAsync();
                }
            }
            catch (Exception e)
            {
                Logging.Error(TAG, "CopyMessageAsync", e);
            }
            return ret;
        }

        public override async Task<IMessage> UpdateDraftMessageAsync(IAccount account, IMessageUpdateContainer originalMessage, bool syncRemote = false)
        {
            var ret = await base.UpdateDraftMessageAsync(account, originalMessage, syncRemote);
            // Unlike the folder-based checks, any non-null draft result refreshes the timestamp.
            if (ret != null)
            {
                await UpdateBackupInfoAsync();
            }
            return ret;
        }

        internal async Task UpdateBackupInfoAsync()
        {
            // Stamps the current local time as Unix milliseconds and hands it to the base store's
            // backup-info update. Every backup refresh in this class ends here.
            var backupInfo = new BackupInfoData()
            {
                TargetLastUpdateDate = DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(DateTime.Now),
            };
            await this.UpdateBackupInfoAsync(new LocalBackupInfo(backupInfo));
        }

        public async Task UpdateBackupInfoByMessageIdAsync(long msgId)
        {
            if (await IsBackupTargetMessage(msgId))
            {
                await UpdateBackupInfoAsync();
            }
        }

        private async Task<bool> IsBackupTargetMessage(long msgId)
        {
            // Blocks on the observable through ToEnumerable and takes the first match. A missing
            // message means no refresh.
            var msg = GetMessageRx(new[] { msgId }).ToEnumerable().ToList().FirstOrDefault();
            if (msg == null)
            {
                return false;
            }
            var ret = await GetFolderAsync(msg.FolderId);
            // Requires the message's folder to exist and not be Drafts.
            if (ret != null && ret.FolderType != FolderType.Drafts)
            {
                return true;
            }
            return false;
        }

        private async Task<bool> IsBackupTargetFolder(long folderId)
        {
            var ret = await GetFolderAsync(folderId);
            // Folders that cannot be found and Drafts folders are not backup targets; every other
            // folder type is.
            if (ret != null && ret.FolderType != FolderType.Drafts)
            {
                return true;
            }
            return false;
        }

        public void SetUidHasBeenRemoved(int accountId, long uid, string userId)
        {
            // Takes a raw account id and user id, unlike RegisterUnfetchedUid, which reads them
            // from the account.
            _localDataService.SetUidHasBeenRemoved(accountId, uid, userId);
        }

        public Task ResetMImapUserInfoAsync()
        {
            return _localDataService.ResetMImapUserInfoAsync();
        }

        public double CalculateVMessageSize(IList<long> folderIds)
        {
            // The size is computed by the local data service over the given folder ids.
            return _localDataService.CalculateVMessageSize(folderIds);
        }
    }
}

/*
 * Declares the contract through which the app reads and writes folders, messages, attachments,
 * filters and mail groups, plus several single-record stores: backup, settings, system, device,
 * database, update and auto-resend information. Each call returns a Task or an IObservable, apart
 * from the five builder getters, GetFilterConditionContainer and GetAllAutoReSendInfo. Message and
 * mail-group lists are streamed as IObservable sequences, and many of them take num and olderTo
 * paging arguments. Every folder or message change that takes a syncRemote flag defaults it to
 * false.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using BelriVo.Core.Common.DataStore;
using BelriVo.Core.Data;
using BelriVo.Core.Error;
using BelriVo.Core.Utility;
using System.Linq;
using System.Reactive;
using BelriVo.Core.Data.Models.SyncOperation;
using BelriVo.Core.Logging;
using BelriVo.Core.Notification;
using PhoneNumbers;

namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// データストアのInterface
    /// </summary>
    public interface IDataStore
    {
        /// <summary>
        /// Returns a fluent message builder. The account is passed here because IMessageBuilder has
        /// no AccountId setter of its own.
        /// </summary>
        IMessageBuilder GetMessageBuilder(IAccount account);

        /// <summary>
        /// Follows the same pattern as GetMessageBuilder: IFolderBuilder has no account or folder
        /// id setter, so the account is given at this point.
        /// </summary>
        IFolderBuilder GetFolderBuilder(IAccount account);

        /// <summary>
        /// srcFilter defaults to null, so a builder can be requested with no source filter at all.
        /// </summary>
        IFilterBuilder GetFilterBuilder(IFilter srcFilter = null);

        Task<IAccount> GetAccountByFolderId(long folderId);

        Task<IList<(IList<long> folderIds, IAccount account)>> GetAccountAndFolderIdList(IList<long> folderIds);

        #region フォルダ関連
        /// <summary>
        /// Creates folders as one batch. syncRemote defaults to false here, as on every other
        /// mutator in this interface that takes it, so callers must pass true explicitly.
        /// </summary>
        Task<IList<IFolder>> CreateFolderAsync(IList<IFolder> data, bool syncRemote = false);

        Task<IList<IFolder>> GetFolderListAsync(IAccount account);

        Task<IList<IFolder>> GetFolderListAsync(IList<long> folderIds);

        /// <summary>
        /// Counts come back per folder as IFolderMessageCount, which carries the unread count and
        /// the total count together.
        /// </summary>
        Task<IList<IFolderMessageCount>> GetFolderMessageCountListAsync(IList<long> folderIds);

        Task<IFolder> GetFolderAsync(long folderId);

        /// <summary>
        /// Returns a DeleteFolderResult rather than a bool, so callers inspect that object for the
        /// outcome.
        /// </summary>
        Task<DeleteFolderResult> DeleteFolderAsync(IList<long> folderIds, bool syncRemote = false);

        Task<IFolder> RenameFolderAsync(IFolder folder, string newFolderName, bool syncRemote = false);

        /// <summary>
        /// リモート上の未読件数を更新する
        /// </summary>
        /// <param name="folderList">リモート未読件数を更新したいフォルダのリスト</param>
        /// <param name="remoteUnreadCountList">リモート上の未読件数</param>
        /// <returns>更新後のFolderデータ</returns>
        Task<IList<IFolder>> UpdateRemoteUnreadCountAsync(IList<IFolder> folderList, IList<int> remoteUnreadCountList);

        /// <summary>
        /// Toggles mail-group mode on one folder by id and returns the updated folder.
        /// UpdateIsMailGroupModeOnFilterAsync is the filter-side counterpart.
        /// </summary>
        Task<IFolder> UpdateIsMailGroupModeOnFolderAsync(long folderId, bool isMailGroupMode);
        /// <summary>
        /// The batch update accepts any IEnumerable of containers and returns the folders as a
        /// list. GetFolderUpdateContainerBuilder below starts a builder for one folder id.
        /// </summary>
        Task<IList<IFolder>> UpdateFolderAsync(IEnumerable<IFolderUpdateContainer> folderContainer);
        FolderUpdateContainerBuilder GetFolderUpdateContainerBuilder(long folderId);
        #endregion

        #region 振り分け
        /// <summary>
        /// Takes an IEnumerable of folder ids, unlike the IList-based folder calls above.
        /// </summary>
        Task<IList<IDistribution>> GetDistributionListAsync(IEnumerable<long> folderIds);

        /// <summary>
        /// メールの配信処理
        /// </summary>
        Task<IDistributionResult> DistributeMessageAsync(IMessage message);

        /// <summary>
        /// フォルダ内のメッセの振り分け処理（Rx)
        /// </summary>
        IObservable<(IMessage movedMessage, IDistributionResult distributionResult)> DistributeFolderRx(IList<long> sourceFolders, CancellationToken cancellationToken);

        #endregion

        #region 重複メール関連
        /// <summary>
        /// accountId is an int here, matching IFolder.AccountId and IMessage.AccountId, while
        /// folder and message ids are long.
        /// </summary>
        Task<IList<IDuplicationResult>> GetDuplicateConditionsAsync(int accountId,IList<FieldConditionData> conditions);
        #endregion

        #region メッセージ関連
        Task<int> GetMessageCountAsync(long folderId);

        /// <summary>
        /// メールを１通取得する
        /// </summary>
        IObservable<IMessage> GetMessageRx(long folderId, int num, 
            HashSet<long> messageIdFilter, IMessageLoadOption option,long olderTo, 
            CancellationToken token = default(CancellationToken));

        /// <summary>
        /// Unlike the other GetMessageRx variants, this one takes no num, messageIdFilter or
        /// olderTo arguments.
        /// </summary>
        IObservable<IMessage> GetMessageRxByExpireDays(int numOfExpireDays, long folderId,
            ExpireDateUsingType expireDateUsingType, IMessageLoadOption option);

        /// <summary>
        /// メールを１通、ストアに登録し取得する
        /// ストアに登録されていれば、そのメールを取得する
        /// </summary>
        IObservable<IMessage> AddMessageRx(IAccount account, IList<IMessage> originalMessages,
            bool syncRemote = false);

        IObservable<IMessage> GetMessageRx(IList<long> msgIds, IMessageLoadOption option = null);

        /// <summary>
        /// Multi-folder variant of the folder query: messageIdFilter and option default to null,
        /// and olderTo defaults to 0.
        /// </summary>
        IObservable<IMessage> GetMessagesRxFolderIds(HashSet<long> folderIds, int num,
            HashSet<long> messageIdFilter = null, IMessageLoadOption option = null, long olderTo = 0);

        Task ReloadMessage(IList<IMessage> messages);

        IObservable<IMessage> UpdateMessageFlagsRx(IList<IFlagsContainer> flagsContainers, bool syncRemote = false);

        IObservable<IMessage> GetMessageByUidRx(long folderId, IList<long> uids);

        /// <summary>
        /// beforeDate defaults to long.MaxValue, so omitting it leaves only the afterDate bound.
        /// Both dates are long values, like IMessage.Date.
        /// </summary>
        Task<IEnumerable<IUidData>> GetUidListInFolderAsync(long folderId, long afterDate, long beforeDate = long.MaxValue);

        Task<IEnumerable< IUidData>> GetBodyStructureUnReceivedAsync(long folderId, int num);

        Task<IEnumerable<IUidData>> GetAllPartUnReceivedAsync(long folderId, long date, int num);

        IObservable<IMessage> UpdateMessageBodyRx(IMessage originalMessage,
            IFilterConditionContainer container = null);

        /// <summary>
        /// Starts an update builder for one message id. UpdateDraftMessageAsync below takes an
        /// IMessageUpdateContainer even though its parameter is named originalMessage.
        /// </summary>
        MessageUpdateContainerBuilder GetMessageUpdateBuilder(long messageId);

        Task<IMessage> UpdateDraftMessageAsync(IAccount account, IMessageUpdateContainer originalMessage,
            bool syncRemote = false);

        Task<IList<IMessage>> UpdateIsBodyStructureReceivedAsync(IList<IMessage> messages, bool isBodyStructureReceived);

        Task<IList<long>> DeleteMessagesAsync(IAccount account, IList<IMessage> messages, bool syncRemote = false);

        /// <summary>
        /// Defaults are syncRemote false, ClearUidFlag.NotClear, and no filter condition container
        /// or custom move operation.
        /// </summary>
        Task<IList<IMessage>> MoveMessageAsync(IAccount account, IList<IMessage> messages, IFolder dstFolder,
            bool syncRemote = false, ClearUidFlag clearUidFlag = ClearUidFlag.NotClear,
            IFilterConditionContainer container = null, ICustomMoveOperation operation = null);

        /// <summary>
        /// Unlike MoveMessageAsync, a cancellation token is required, and it comes before
        /// syncRemote.
        /// </summary>
        Task<IList<IMessage>> CopyMessageAsync(IAccount account, IList<IMessage> messages, IFolder dstFolder, CancellationToken token,bool syncRemote = false);

        /// <summary>
        /// Takes the same paging arguments as the folder-based GetMessageRx, keyed by filter id
        /// instead.
        /// </summary>
        IObservable<IMessage> GetMessageByFilterIdRx(long filterId, int num,
            HashSet<long> messageIdFilter, IMessageLoadOption option, long olderTo);

        IObservable<IMessage> SearchMessageRx(ISearchCondition originalCondition, int num,
            HashSet<long> messageIdFilter, IMessageLoadOption option);

        Task<bool> UpdateUidWithMessageId(Dictionary<long, long> messageIdAndUid);
        /// <summary>
        /// ISentResultContainer exposes MessageKind and SentErrorCode as nullable ints, so each
        /// container may carry either, both or neither.
        /// </summary>
        Task<IList<IMessage>> UpdateMessagesForSentResultAsync(IList<ISentResultContainer> sentResultContainers);

        Task<bool> UpdateMessageRemovedAsync(long msgId);

        /// <summary>
        /// Attachment URLs serve as lookup keys here and in the attachment update and
        /// GetAttachmentByUrlAsync calls below.
        /// </summary>
        Task<IMessage> GetMessageByAttachmentUrl(string attachmentUrl);

        /// <summary>
        /// 全フォルダ内にあるメール数を取得する
        /// ストレージバック中を知ろうとしておりこれは全メッセージ数が必要なため
        /// アカウントに紐づくフォルダ内にあるメール数を用いるものが別で存在しており,よく使いどころ間違えるので注意すること
        /// </summary>
        Task<int> GetAllMessageCountAsync();
        #endregion

        #region 添付ファイル関連

        Task<IList<IAttachment>> AddAttachmentAsync(long msgId, IList<IAttachment> attachments,IFilterConditionContainer container = null);

        Task<bool> RemoveAttachmentAsync(long msgId, IList<IAttachment> attachments);

        /// <summary>
        /// Each of these attachment updates is keyed by URL and returns the single updated
        /// IAttachment.
        /// </summary>
        Task<IAttachment> UpdateAttachmentReceivedAsync(string attachmentUrl, int size);

        Task<IAttachment> UpdateAttachmentTypeAsync(string attachmentUrl, int type, IFilterConditionContainer container = null);

        Task<IAttachment> UpdateAttachmentSizeOverAsync(string attachmentUrl, int size);

        Task<IAttachment> GetAttachmentByUrlAsync(string attachmentUrl);
        #endregion

        #region フィルター関連

        Task<IFilter> CreateFilterAsync(IFilter filter);

        Task<IFilter> UpdateIsMailGroupModeOnFilterAsync(long filterId, bool isMailGroupMode);

        Task<IList<IFilter>> GetFilterListAsync();

        /// <summary>
        /// Get unread count list of filters from filterIds.
        /// </summary>
        Task<IList<IFilterMessageCount>> GetFilterUnreadCountListAsync(IList<int> filterIds);
        Task<IFilter> ApplyFilteringRulesAsync(IFilter filter);

        Task ResetFilteredMessageAsync(long messageId);

        Task DeleteFilterAsync(IFilter filter);

        Task<IFilter> UpdateFilterAsync(IFilter filter);

        /// <summary>
        /// This call and IsInFilterAsync test one message against a condition and answer with a
        /// bool rather than fetching a list.
        /// </summary>
        Task<bool> IsInSearchResultAsync(ISearchCondition originalCondition, IMessage message);

        Task<bool> IsInFilterAsync(IFilter filter, IMessage message);

        /// <summary>
        /// Synchronous, and searchTargetFolderIds defaults to null. The returned container is the
        /// type that UpdateMessageBodyRx, MoveMessageAsync, AddAttachmentAsync and
        /// UpdateAttachmentTypeAsync accept as their optional container argument.
        /// </summary>
        IFilterConditionContainer GetFilterConditionContainer(IEnumerable<long> searchTargetFolderIds = null);

        #endregion

        #region メールグループ
        /// <summary>
        /// Streams IMailGroup values, each exposing its latest message and an unread flag. Paging
        /// uses num and olderTo.
        /// </summary>
        IObservable<IMailGroup> GetMailGroupInFolderRx(long folderId, int num, long olderTo);

        /// <summary>
        /// A group within the folder is selected by addressHash. The filter-based pair below
        /// mirrors these two calls.
        /// </summary>
        IObservable<IMessage> GetMessageListInMailGroupRx(long folderId, string addressHash, int num,
            HashSet<long> messageIdFilter, IMessageLoadOption option, long olderTo);

        Task<IMailGroup> GetMailGroupInFolderWithAddressHash(long folderId, string addressHash);

        IObservable<IMailGroup> GetMailGroupInFilterRx(long filterId, int num, long olderTo);

        IObservable<IMessage> GetFilterMessageListInMailGroupRx(long filterId, string addressHash, int num,
            HashSet<long> messageIdFilter, IMessageLoadOption option, long olderTo);

        #endregion

        #region バックアップ情報
        Task<IBackupInfo> UpdateBackupInfoAsync(IBackupInfo backupInfo);

        Task<IBackupInfo> GetBackupInfoAsync();

        Task<IBackupInfo> UpdateBackupSizeAsync(IBackupInfo backupInfo);

        Task<IBackupInfo> UpdateBackupNeedNotifyShouldReduceMailDataAsync(IBackupInfo backupInfo);

        #endregion

        #region 連絡先情報
        Task<bool> CreateInfoAddressListAsync(IList<string> infoAddressList);

        Task<IList<string>> GetInfoAddressListAsync();
        #endregion

        #region 送信先アイコン
        Task<bool> CreateDefinedProfileIconListAsync(IEnumerable<IDefinedProfileIcon> definedProfileIcons);

        Task<IList<IDefinedProfileIcon>> GetDefinedProfileIconListAsync();

        Task<IDefinedProfileIcon> RegisterDefinedProfileIconFileAsync(string address, string fileName);
        #endregion

        #region アップデート通知関係

        Task<IUpdateInformation> CreateUpdateInformationAsync(IUpdateInformation infoForEachDeviceData);

        Task<IUpdateInformation> GetUpdateInformationAsync();

        #endregion

        #region アップデート通知設定関係

        Task<INotifyUpdateSetting> CreateNotifyUpdateSettingAsync(IUpdateNotificationSettingsContainer container);

        Task<INotifyUpdateSetting> GetNotifyUpdateSettingAsync();

        #endregion

        #region 設定情報関係

        /// <summary>
        /// Takes an ISettingsContainer whose value fields are nullable and returns the resulting
        /// ISettings.
        /// </summary>
        Task<ISettings> UpdateSettingsDataAsync(ISettingsContainer settingsContainer);

        Task<ISettings> GetSettingsDataAsync();

        #endregion

        #region システム情報関係

        Task<ISystemInfo> UpdateSystemInfoDataAsync(ISystemInfoContainer systemInfoContainer);

        Task<ISystemInfo> GetSystemInfoDataAsync();

        #endregion

        #region デバイス情報関係

        Task<IDeviceInformation> UpdateDeviceInformationAsync(IDeviceInformationContainer deviceInfomationContainer);

        Task<IDeviceInformation> GetDeviceInformationAsync();

        #endregion

        #region データベース情報関係

        Task<IDatabaseInformation> GetDatabaseInformationAsync();

        Task<bool> DatabaseCompactionAsync();

        Task PutOutBodyDataAsync(long timeount);
        
        #endregion

        #region 自動再送処理情報

        Task<IAutoReSendInfo> UpdateAutoReSendInfoAsync(IAutoReSendInfo autoReSendInfoData);

        /// <summary>
        /// Get auto resend info.
        /// Returns null if AutoResendInfo associated with the targetMessageId does not exist.
        /// </summary>
        Task<IAutoReSendInfo> GetAutoReSendInfoAsync(long messageId);

        /// <summary>
        /// Offers an async way and a synchronous way to read every auto-resend record. The
        /// synchronous one returns the list directly.
        /// </summary>
        Task<IList<IAutoReSendInfo>> GetAllAutoReSendInfoAsync();

        IList<IAutoReSendInfo> GetAllAutoReSendInfo();

        /// <summary>
        /// 指定したメールIDと一致した自動再送情報を削除する
        /// </summary>
        /// <param name="messageId">メールID</param>
        /// <returns>削除に成功した場合にtrue、失敗した場合にfalse</returns>
        Task<bool> DeleteAutoReSendInfoAsync(long messageId);

        #endregion
    }
}

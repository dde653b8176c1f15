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
    /// Passes every IDataStore call to the wrapped store; subclasses override the calls they change.
    /// </summary>
    public class BaseDataStore : IDataStore
    {
        protected IDataStore BaseStore { get; }

        public BaseDataStore(IDataStore store)
        {
            BaseStore = store;
        }

        public virtual IMessageBuilder GetMessageBuilder(IAccount account) =>
            BaseStore.GetMessageBuilder(account);

        public virtual IFolderBuilder GetFolderBuilder(IAccount account) =>
            BaseStore.GetFolderBuilder(account);

        public virtual IFilterBuilder GetFilterBuilder(IFilter srcFilter = null) =>
            BaseStore.GetFilterBuilder(srcFilter);

        public virtual Task<IAccount> GetAccountByFolderId(long folderId) =>
            BaseStore.GetAccountByFolderId(folderId);

        public virtual Task<IList<(IList<long> folderIds, IAccount account)>> GetAccountAndFolderIdList(IList<long> folderIds) =>
            BaseStore.GetAccountAndFolderIdList(folderIds);

        public virtual Task<IList<IFolder>> CreateFolderAsync(IList<IFolder> data, bool syncRemote = false) =>
            BaseStore.CreateFolderAsync(data, syncRemote);

        public virtual Task<IList<IFolder>> GetFolderListAsync(IAccount account) =>
            BaseStore.GetFolderListAsync(account);

        public virtual Task<IList<IFolder>> GetFolderListAsync(IList<long> folderIds) =>
            BaseStore.GetFolderListAsync(folderIds);

        public virtual Task<IList<IFolderMessageCount>> GetFolderMessageCountListAsync(IList<long> folderIds) =>
            BaseStore.GetFolderMessageCountListAsync(folderIds);

        public virtual Task<IFolder> GetFolderAsync(long folderId) =>
            BaseStore.GetFolderAsync(folderId);

        public virtual Task<DeleteFolderResult> DeleteFolderAsync(IList<long> folderIds, bool syncRemote = false) =>
            BaseStore.DeleteFolderAsync(folderIds, syncRemote);

        public virtual Task<IFolder> RenameFolderAsync(IFolder folder, string newFolderName, bool syncRemote = false) =>
            BaseStore.RenameFolderAsync(folder, newFolderName, syncRemote);

        public virtual Task<IList<IFolder>> UpdateRemoteUnreadCountAsync(IList<IFolder> folderList, IList<int> remoteUnreadCountList) =>
            BaseStore.UpdateRemoteUnreadCountAsync(folderList, remoteUnreadCountList);

        public virtual Task<IFolder> UpdateIsMailGroupModeOnFolderAsync(long folderId, bool isMailGroupMode) =>
            BaseStore.UpdateIsMailGroupModeOnFolderAsync(folderId, isMailGroupMode);

        public virtual Task<IList<IFolder>> UpdateFolderAsync(IEnumerable<IFolderUpdateContainer> folderContainer) =>
            BaseStore.UpdateFolderAsync(folderContainer);

        public virtual FolderUpdateContainerBuilder GetFolderUpdateContainerBuilder(long folderId) =>
            BaseStore.GetFolderUpdateContainerBuilder(folderId);

        public virtual Task<IList<IDistribution>> GetDistributionListAsync(IEnumerable<long> folderIds) =>
            BaseStore.GetDistributionListAsync(folderIds);

        public virtual Task<IDistributionResult> DistributeMessageAsync(IMessage message) =>
            BaseStore.DistributeMessageAsync(message);

        public virtual IObservable<(IMessage movedMessage, IDistributionResult distributionResult)> DistributeFolderRx(IList<long> sourceFolders, CancellationToken cancellationToken) =>
            BaseStore.DistributeFolderRx(sourceFolders, cancellationToken);

        public virtual Task<IList<IDuplicationResult>> GetDuplicateConditionsAsync(int accountId,IList<FieldConditionData> conditions) =>
            BaseStore.GetDuplicateConditionsAsync(accountId, conditions);

        public virtual Task<int> GetMessageCountAsync(long folderId) =>
            BaseStore.GetMessageCountAsync(folderId);

        public virtual IObservable<IMessage> GetMessageRx(long folderId, int num, HashSet<long> messageIdFilter, IMessageLoadOption option,long olderTo, CancellationToken token = default(CancellationToken)) =>
            BaseStore.GetMessageRx(folderId, num, messageIdFilter, option, olderTo, token);

        public virtual IObservable<IMessage> GetMessageRxByExpireDays(int numOfExpireDays, long folderId, ExpireDateUsingType expireDateUsingType, IMessageLoadOption option) =>
            BaseStore.GetMessageRxByExpireDays(numOfExpireDays, folderId, expireDateUsingType, option);

        public virtual IObservable<IMessage> AddMessageRx(IAccount account, IList<IMessage> originalMessages, bool syncRemote = false) =>
            BaseStore.AddMessageRx(account, originalMessages, syncRemote);

        public virtual IObservable<IMessage> GetMessageRx(IList<long> msgIds, IMessageLoadOption option = null) =>
            BaseStore.GetMessageRx(msgIds, option);

        public virtual IObservable<IMessage> GetMessagesRxFolderIds(HashSet<long> folderIds, int num, HashSet<long> messageIdFilter = null, IMessageLoadOption option = null, long olderTo = 0) =>
            BaseStore.GetMessagesRxFolderIds(folderIds, num, messageIdFilter, option, olderTo);

        public virtual Task ReloadMessage(IList<IMessage> messages) =>
            BaseStore.ReloadMessage(messages);

        public virtual IObservable<IMessage> UpdateMessageFlagsRx(IList<IFlagsContainer> flagsContainers, bool syncRemote = false) =>
            BaseStore.UpdateMessageFlagsRx(flagsContainers, syncRemote);

        public virtual IObservable<IMessage> GetMessageByUidRx(long folderId, IList<long> uids) =>
            BaseStore.GetMessageByUidRx(folderId, uids);

        public virtual Task<IEnumerable<IUidData>> GetUidListInFolderAsync(long folderId, long afterDate, long beforeDate = long.MaxValue) =>
            BaseStore.GetUidListInFolderAsync(folderId, afterDate, beforeDate);

        public virtual Task<IEnumerable< IUidData>> GetBodyStructureUnReceivedAsync(long folderId, int num) =>
            BaseStore.GetBodyStructureUnReceivedAsync(folderId, num);

        public virtual Task<IEnumerable<IUidData>> GetAllPartUnReceivedAsync(long folderId, long date, int num) =>
            BaseStore.GetAllPartUnReceivedAsync(folderId, date, num);

        public virtual IObservable<IMessage> UpdateMessageBodyRx(IMessage originalMessage, IFilterConditionContainer container = null) =>
            BaseStore.UpdateMessageBodyRx(originalMessage, container);

        public virtual MessageUpdateContainerBuilder GetMessageUpdateBuilder(long messageId) =>
            BaseStore.GetMessageUpdateBuilder(messageId);

        public virtual Task<IMessage> UpdateDraftMessageAsync(IAccount account, IMessageUpdateContainer originalMessage, bool syncRemote = false) =>
            BaseStore.UpdateDraftMessageAsync(account, originalMessage, syncRemote);

        public virtual Task<IList<IMessage>> UpdateIsBodyStructureReceivedAsync(IList<IMessage> messages, bool isBodyStructureReceived) =>
            BaseStore.UpdateIsBodyStructureReceivedAsync(messages, isBodyStructureReceived);

        public virtual Task<IList<long>> DeleteMessagesAsync(IAccount account, IList<IMessage> messages, bool syncRemote = false) =>
            BaseStore.DeleteMessagesAsync(account, messages, syncRemote);

        public virtual Task<IList<IMessage>> MoveMessageAsync(IAccount account, IList<IMessage> messages, IFolder dstFolder, bool syncRemote = false, ClearUidFlag clearUidFlag = ClearUidFlag.NotClear, IFilterConditionContainer container = null, ICustomMoveOperation operation = null) =>
            BaseStore.MoveMessageAsync(account, messages, dstFolder, syncRemote, clearUidFlag, container, operation);

        public virtual Task<IList<IMessage>> CopyMessageAsync(IAccount account, IList<IMessage> messages, IFolder dstFolder, CancellationToken token,bool syncRemote = false) =>
            BaseStore.CopyMessageAsync(account, messages, dstFolder, token, syncRemote);

        public virtual IObservable<IMessage> GetMessageByFilterIdRx(long filterId, int num, HashSet<long> messageIdFilter, IMessageLoadOption option, long olderTo) =>
            BaseStore.GetMessageByFilterIdRx(filterId, num, messageIdFilter, option, olderTo);

        public virtual IObservable<IMessage> SearchMessageRx(ISearchCondition originalCondition, int num, HashSet<long> messageIdFilter, IMessageLoadOption option) =>
            BaseStore.SearchMessageRx(originalCondition, num, messageIdFilter, option);

        public virtual Task<bool> UpdateUidWithMessageId(Dictionary<long, long> messageIdAndUid) =>
            BaseStore.UpdateUidWithMessageId(messageIdAndUid);

        public virtual Task<IList<IMessage>> UpdateMessagesForSentResultAsync(IList<ISentResultContainer> sentResultContainers) =>
            BaseStore.UpdateMessagesForSentResultAsync(sentResultContainers);

        public virtual Task<bool> UpdateMessageRemovedAsync(long msgId) =>
            BaseStore.UpdateMessageRemovedAsync(msgId);

        public virtual Task<IMessage> GetMessageByAttachmentUrl(string attachmentUrl) =>
            BaseStore.GetMessageByAttachmentUrl(attachmentUrl);

        public virtual Task<int> GetAllMessageCountAsync() =>
            BaseStore.GetAllMessageCountAsync();

        public virtual Task<IList<IAttachment>> AddAttachmentAsync(long msgId, IList<IAttachment> attachments,IFilterConditionContainer container = null) =>
            BaseStore.AddAttachmentAsync(msgId, attachments, container);

        public virtual Task<bool> RemoveAttachmentAsync(long msgId, IList<IAttachment> attachments) =>
            BaseStore.RemoveAttachmentAsync(msgId, attachments);

        public virtual Task<IAttachment> UpdateAttachmentReceivedAsync(string attachmentUrl, int size) =>
            BaseStore.UpdateAttachmentReceivedAsync(attachmentUrl, size);

        public virtual Task<IAttachment> UpdateAttachmentTypeAsync(string attachmentUrl, int type, IFilterConditionContainer container = null) =>
            BaseStore.UpdateAttachmentTypeAsync(attachmentUrl, type, container);

        public virtual Task<IAttachment> UpdateAttachmentSizeOverAsync(string attachmentUrl, int size) =>
            BaseStore.UpdateAttachmentSizeOverAsync(attachmentUrl, size);

        public virtual Task<IAttachment> GetAttachmentByUrlAsync(string attachmentUrl) =>
            BaseStore.GetAttachmentByUrlAsync(attachmentUrl);

        public virtual Task<IFilter> CreateFilterAsync(IFilter filter) =>
            BaseStore.CreateFilterAsync(filter);

        public virtual Task<IFilter> UpdateIsMailGroupModeOnFilterAsync(long filterId, bool isMailGroupMode) =>
            BaseStore.UpdateIsMailGroupModeOnFilterAsync(filterId, isMailGroupMode);

        public virtual Task<IList<IFilter>> GetFilterListAsync() =>
            BaseStore.GetFilterListAsync();

        public virtual Task<IList<IFilterMessageCount>> GetFilterUnreadCountListAsync(IList<int> filterIds) =>
            BaseStore.GetFilterUnreadCountListAsync(filterIds);

        public virtual Task<IFilter> ApplyFilteringRulesAsync(IFilter filter) =>
            BaseStore.ApplyFilteringRulesAsync(filter);

        public virtual Task ResetFilteredMessageAsync(long messageId) =>
            BaseStore.ResetFilteredMessageAsync(messageId);

        public virtual Task DeleteFilterAsync(IFilter filter) =>
            BaseStore.DeleteFilterAsync(filter);

        public virtual Task<IFilter> UpdateFilterAsync(IFilter filter) =>
            BaseStore.UpdateFilterAsync(filter);

        public virtual Task<bool> IsInSearchResultAsync(ISearchCondition originalCondition, IMessage message) =>
            BaseStore.IsInSearchResultAsync(originalCondition, message);

        public virtual Task<bool> IsInFilterAsync(IFilter filter, IMessage message) =>
            BaseStore.IsInFilterAsync(filter, message);

        public virtual IFilterConditionContainer GetFilterConditionContainer(IEnumerable<long> searchTargetFolderIds = null) =>
            BaseStore.GetFilterConditionContainer(searchTargetFolderIds);

        public virtual IObservable<IMailGroup> GetMailGroupInFolderRx(long folderId, int num, long olderTo) =>
            BaseStore.GetMailGroupInFolderRx(folderId, num, olderTo);

        public virtual IObservable<IMessage> GetMessageListInMailGroupRx(long folderId, string addressHash, int num, HashSet<long> messageIdFilter, IMessageLoadOption option, long olderTo) =>
            BaseStore.GetMessageListInMailGroupRx(folderId, addressHash, num, messageIdFilter, option, olderTo);

        public virtual Task<IMailGroup> GetMailGroupInFolderWithAddressHash(long folderId, string addressHash) =>
            BaseStore.GetMailGroupInFolderWithAddressHash(folderId, addressHash);

        public virtual IObservable<IMailGroup> GetMailGroupInFilterRx(long filterId, int num, long olderTo) =>
            BaseStore.GetMailGroupInFilterRx(filterId, num, olderTo);

        public virtual IObservable<IMessage> GetFilterMessageListInMailGroupRx(long filterId, string addressHash, int num, HashSet<long> messageIdFilter, IMessageLoadOption option, long olderTo) =>
            BaseStore.GetFilterMessageListInMailGroupRx(filterId, addressHash, num, messageIdFilter, option, olderTo);

        public virtual Task<IBackupInfo> UpdateBackupInfoAsync(IBackupInfo backupInfo) =>
            BaseStore.UpdateBackupInfoAsync(backupInfo);

        public virtual Task<IBackupInfo> GetBackupInfoAsync() =>
            BaseStore.GetBackupInfoAsync();

        public virtual Task<IBackupInfo> UpdateBackupSizeAsync(IBackupInfo backupInfo) =>
            BaseStore.UpdateBackupSizeAsync(backupInfo);

        public virtual Task<IBackupInfo> UpdateBackupNeedNotifyShouldReduceMailDataAsync(IBackupInfo backupInfo) =>
            BaseStore.UpdateBackupNeedNotifyShouldReduceMailDataAsync(backupInfo);

        public virtual Task<bool> CreateInfoAddressListAsync(IList<string> infoAddressList) =>
            BaseStore.CreateInfoAddressListAsync(infoAddressList);

        public virtual Task<IList<string>> GetInfoAddressListAsync() =>
            BaseStore.GetInfoAddressListAsync();

        public virtual Task<bool> CreateDefinedProfileIconListAsync(IEnumerable<IDefinedProfileIcon> definedProfileIcons) =>
            BaseStore.CreateDefinedProfileIconListAsync(definedProfileIcons);

        public virtual Task<IList<IDefinedProfileIcon>> GetDefinedProfileIconListAsync() =>
            BaseStore.GetDefinedProfileIconListAsync();

        public virtual Task<IDefinedProfileIcon> RegisterDefinedProfileIconFileAsync(string address, string fileName) =>
            BaseStore.RegisterDefinedProfileIconFileAsync(address, fileName);

        public virtual Task<IUpdateInformation> CreateUpdateInformationAsync(IUpdateInformation infoForEachDeviceData) =>
            BaseStore.CreateUpdateInformationAsync(infoForEachDeviceData);

        public virtual Task<IUpdateInformation> GetUpdateInformationAsync() =>
            BaseStore.GetUpdateInformationAsync();

        public virtual Task<INotifyUpdateSetting> CreateNotifyUpdateSettingAsync(IUpdateNotificationSettingsContainer container) =>
            BaseStore.CreateNotifyUpdateSettingAsync(container);

        public virtual Task<INotifyUpdateSetting> GetNotifyUpdateSettingAsync() =>
            BaseStore.GetNotifyUpdateSettingAsync();

        public virtual Task<ISettings> UpdateSettingsDataAsync(ISettingsContainer settingsContainer) =>
            BaseStore.UpdateSettingsDataAsync(settingsContainer);

        public virtual Task<ISettings> GetSettingsDataAsync() =>
            BaseStore.GetSettingsDataAsync();

        public virtual Task<ISystemInfo> UpdateSystemInfoDataAsync(ISystemInfoContainer systemInfoContainer) =>
            BaseStore.UpdateSystemInfoDataAsync(systemInfoContainer);

        public virtual Task<ISystemInfo> GetSystemInfoDataAsync() =>
            BaseStore.GetSystemInfoDataAsync();

        public virtual Task<IDeviceInformation> UpdateDeviceInformationAsync(IDeviceInformationContainer deviceInfomationContainer) =>
            BaseStore.UpdateDeviceInformationAsync(deviceInfomationContainer);

        public virtual Task<IDeviceInformation> GetDeviceInformationAsync() =>
            BaseStore.GetDeviceInformationAsync();

        public virtual Task<IDatabaseInformation> GetDatabaseInformationAsync() =>
            BaseStore.GetDatabaseInformationAsync();

        public virtual Task<bool> DatabaseCompactionAsync() =>
            BaseStore.DatabaseCompactionAsync();

        public virtual Task PutOutBodyDataAsync(long timeount) =>
            BaseStore.PutOutBodyDataAsync(timeount);

        public virtual Task<IAutoReSendInfo> UpdateAutoReSendInfoAsync(IAutoReSendInfo autoReSendInfoData) =>
            BaseStore.UpdateAutoReSendInfoAsync(autoReSendInfoData);

        public virtual Task<IAutoReSendInfo> GetAutoReSendInfoAsync(long messageId) =>
            BaseStore.GetAutoReSendInfoAsync(messageId);

        public virtual Task<IList<IAutoReSendInfo>> GetAllAutoReSendInfoAsync() =>
            BaseStore.GetAllAutoReSendInfoAsync();

        public virtual IList<IAutoReSendInfo> GetAllAutoReSendInfo() =>
            BaseStore.GetAllAutoReSendInfo();

        public virtual Task<bool> DeleteAutoReSendInfoAsync(long messageId) =>
            BaseStore.DeleteAutoReSendInfoAsync(messageId);
    }
}

using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Reactive.Linq;
using System.Collections.Generic;
using BelriVo.Core.Data.Models;
using BelriVo.Core.Data.Models.Data;
using BelriVo.Core.Data.Models.Tasks;
using System.Threading;
using BelriVo.Core.Data.Models.SyncOperation;
using BelriVo.Core.Data.Tasks;

namespace BelriVo.Core.Data
{
    public class LocalDataService : ILocalDataService
    {
        /// <summary>
        /// Interface of pass phrase provider
        /// </summary>
        private readonly IEncryptionKeyProvider _encryptionKeyProvider;

        /// <summary>
        /// Interface of Html utility proxy
        /// </summary>
        private readonly IHtmlUtilityProxy _htmlUtilityProxy;

        /// <summary>
        /// Encryption key
        /// </summary>
        internal byte[] EncryptionKey => _encryptionKeyProvider.GetEncryptionKey();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="encryptionKeyProvider">pass phrase provider</param>
        /// <param name="proxy">Html utility proxy</param>
        public LocalDataService(IEncryptionKeyProvider encryptionKeyProvider, IHtmlUtilityProxy proxy)
        {
            // Both dependencies are stored as given; no null check is done here.
            _encryptionKeyProvider = encryptionKeyProvider;
            // The HTML proxy is used only by AppendMailBody.
            _htmlUtilityProxy = proxy;
        }
        #region Folder

        /// <summary>
        /// Create Folder asynchronous
        /// </summary>
        /// <param name="data">FolderData</param>
        /// <returns>FolderData list</returns>
        public Task<IList<FolderData>> CreateFolderAsync(IList<FolderData> data)
        {
            var task = new CreateFolderTask(data);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Get Folder List By AccountId.
        /// </summary>
        /// <param name="accountId">AccountId</param>
        /// <returns>FolderData list</returns>
        public Task<IList<FolderData>> GetFolderListAsync(int accountId)
        {
            var task = new GetFolderListTaskByAccountId(accountId);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Get Folder List By folderIds
        /// </summary>
        /// <param name="folderIds">FolderIds</param>
        /// <returns>FolderData</returns>
        public Task<IList<FolderData>> GetFolderListAsync(IList<long> folderIds)
        {
            var task = new GetFolderListTaskByFolderIds(folderIds);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Get Folder message count list
        /// </summary>
        /// <param name="folderIds">FolderData's id list</param>
        /// <returns>FolderMessageData list</returns>
        public Task<IList<FolderMessageData>> GetFolderMessageCountListAsync(IList<long> folderIds)
        {
            var task = new GetFolderMessageCountListByFolderIdsTask(folderIds);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Get folder asynchronous
        /// </summary>
        /// <param name="folderId">FolderData id</param>
        /// <returns>FolderData</returns>
        public Task<FolderData> GetFolderAsync(long folderId)
        {
            var task = new GetFolderTask(folderId);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Get message count asynchronous
        /// </summary>
        /// <param name="folderId">FolderData id</param>
        /// <returns>Message count</returns>
        public Task<int> GetMessageCountAsync(long folderId)
        {
            var task = new GetMessageCountByFolderIdTask(folderId);
            return task.ExecuteAsync();
        }

        #endregion

        #region Message

        /// <summary>
        /// Get message list with Rx
        /// </summary>
        /// <param name="folderId">Target folder id</param>
        /// <param name="num">Number of acquisition</param>
        /// <param name="messageIdFilter">Message id filter</param>
        /// <param name="option">MessageLoadOptionData</param>
        /// <param name="olderTo">Store start time of message</param>
        /// <param name="token">CancellationToken</param>
        /// <returns>MessageData list</returns>
        public IObservable<MessageData> GetMessageListRx(long folderId, int num, HashSet<long> messageIdFilter, MessageLoadOptionData option, long olderTo, CancellationToken token)
        {
            // Only this list query takes a cancellation token; the folder-set, filter and
            // mail-group variants cannot be cancelled once started.
            var task = new GetMessageListByFolderIdTask(folderId, num, messageIdFilter, option, olderTo, token);
            return task.ExecuteRx();
        }

        /// <summary>
        /// Get message list with Rx duplicate-rule
        /// </summary>
        /// <param name="folderIds">Target folder ids</param>
        /// <param name="num">Number of acquisition</param>
        /// <param name="messageIdFilter">Message id filter</param>
        /// <param name="option">MessageLoadOptionData</param>
        /// <param name="olderTo">Store start time of message</param>
        /// <returns>MessageData list</returns>
        public IObservable<MessageData> GetMessageListRxFolderIds(HashSet<long> folderIds, int num, HashSet<long> messageIdFilter, MessageLoadOptionData option, long olderTo)
        {
            var task = new GetMessageListByFolderIdsTask(folderIds, num, messageIdFilter, option, olderTo);
            return task.ExecuteRx();
        }

        /// <summary>
        /// Get message list with rx by expire days
        /// </summary>
        /// <param name="numOfExpireDays">Num of expire days</param>
        /// <param name="folderId">Folder id</param>
        /// <param name="expireDateUsingType">Expire date using type</param>
        /// <param name="option">Message load option</param>
        /// <returns>Message list</returns>
        public IObservable<MessageData> GetMessageListRxByExpireDays(int numOfExpireDays, long folderId, ExpireDateUsingType expireDateUsingType, MessageLoadOptionData option)
        {
            var task = new GetMessageListByExpireDaysTask(numOfExpireDays, folderId, expireDateUsingType, option);
            return task.ExecuteRx();
        }

        #endregion

        #region Account

        /// <summary>
        /// Create Account asynchronous
        /// </summary>
        /// <param name="data">AccountData</param>
        /// <returns>AccountData</returns>
        public Task<AccountData> CreateAccountAsync(AccountData data)
        {
            // The key is read from the provider again on each call rather than cached, so a key
            // change applies to the next account operation.
            var task = new CreateAccountTask(EncryptionKey, data);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Update Account asynchronous
        /// </summary>
        /// <param name="data">Account data</param>
        /// <returns>AccountData</returns>
        public Task<AccountData> UpdateAccountAsync(AccountData data)
        {
            var task = new UpdateAccountTask(EncryptionKey, data);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Delete Account asynchronous
        /// </summary>
        /// <param name="accountId">Account id</param>
        /// <returns>deleted AccountID, not found AccountID is -1</returns>
        public Task<int> DeleteAccountAsync(int accountId)
        {
            // Returns -1 when no account has the given id, as the summary states.
            var task = new DeleteAccountTask(EncryptionKey, accountId);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Get Account list asynchronous
        /// </summary>
        /// <returns>AccountData list</returns>
        public Task<IList<AccountData>> GetAccountListAsync()
        {
            // Account rows are read with the current key, so accounts written under a different
            // key depend on how the task handles the mismatch.
            var task = new GetAccountListTask(EncryptionKey);
            return task.ExecuteAsync();
        }

        #endregion
        #region Message

        /// <summary>
        /// Adding message one or more Rx
        /// </summary>
        /// <param name="messages"> Enumeration of messages</param>
        /// <param name="filterConditionContainer">FilterConditionContainer</param>
        /// <returns>MessageData</returns>
        public IObservable<MessageData> AddMessageRx(IList<MessageData> messages, FilterConditionContainer filterConditionContainer)
        {
            var task = new AddMessageTask(messages, filterConditionContainer);
            return task.ExecuteRx();
        }

        /// <summary>
        /// Get message list with rx by message id
        /// </summary>
        /// <param name="msgIds">Message ids</param>
        /// <param name="option">MessageLoadOption</param>
        /// <returns>Message list</returns>
        public IObservable<MessageData> GetMessageRx(IList<long> msgIds, MessageLoadOptionData option)
        {
            var task = new GetMessageListByMessageIdTask(msgIds, option);
            return task.ExecuteRx();
        }
        /// <summary>
        /// Update flags of message rx
        /// </summary>
        /// <param name="flagsContainers">flags containers</param>
        /// <param name="filterConditionContainer">FilterConditionContainer</param>
        /// <returns>MessageData</returns>
        public IObservable<MessageData> UpdateMessageFlagsRx(IList<FlagsContainer> flagsContainers, FilterConditionContainer filterConditionContainer)
        {
            var task = new UpdateMessageFlagsTask(flagsContainers, filterConditionContainer);
            return task.ExecuteRx();
        }

        /// <summary>
        /// Get message by UID Rx
        /// </summary>
        /// <param name="folderId">Folder id</param>
        /// <param name="uids">UIDs</param>
        /// <returns>Message list</returns>
        public IObservable<MessageData> GetMessageByUidRx(long folderId, IList<long> uids)
        {
            var task = new GetMessageListByUidTask(folderId, uids);
            return task.ExecuteRx();
        }

        /// <summary>
        /// Get message UIDs in folder
        /// </summary>
        /// <param name="folderId">Folder id</param>
        /// <param name="afterDate">UIDs later than this date will be acquired</param>
        /// <param name="beforeDate">UIDs earlier than this date will be acquired</param>
        /// <returns>UID list</returns>
        public Task<IEnumerable<UidData>> GetUidListInFolderAsync(long folderId, long afterDate, long beforeDate)
        {
            var task = new GetUidListInFolderTask(folderId, afterDate, beforeDate);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Get UID unreceived of body structure
        /// </summary>
        /// <param name="folderId">Folder id</param>
        /// <param name="num">Number of message</param>
        /// <returns>UID list</returns>
        public Task<IEnumerable<UidData>> GetBodyStructureUnReceivedAsync(long folderId, int num)
        {
            var task = new GetBodyStructureUnReceivedTask(folderId, num);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Get UID unreceived of mail contents
        /// </summary>
        /// <param name="folderId">Folder id</param>
        /// <param name="date">UIDs earlier than this date will be acquired</param>
        /// <param name="num">Number of message</param>
        /// <returns>UID list</returns>
        public Task<IEnumerable<UidData>> GetAllPartUnReceivedAsync(long folderId, long date, int num)
        {
            var task = new GetAllPartUnReceivedTask(folderId, date, num);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Update mail body
        /// </summary>
        /// <param name="messageBody">MessageData</param>
        /// <param name="filterConditionContainer">FilterConditionContainer</param>
        /// <returns>MessageData</returns>
        public IObservable<MessageData> UpdateMessageBodyRx(MessageData messageBody, FilterConditionContainer filterConditionContainer)
        {
            var task = new UpdateMessageBodyTask(messageBody, filterConditionContainer);
            return task.ExecuteRx();
        }

        /// <summary>
        /// Get LocalDataServiceMessageUpdaterContainerBuilder.
        /// </summary>
        /// <param name="messageId">Message id</param>
        /// <returns>LocalDataServiceMessageUpdaterContainerBuilder</returns>
        public ILocalDataServiceMessageUpdaterContainerBuilder GetMessageUpdateContainerBuilder(long messageId)
        {
            var builderMessageData = new LocalDataServiceMessageUpdaterContainerBuilder(messageId);
            return builderMessageData;
        }

        /// <summary>
        /// Update draft message
        /// </summary>
        /// <param name="messageContainer">UpdateMessageContainer</param>
        /// <returns>MessageData</returns>
        public async Task<MessageData> UpdateDraftMessageAsync(MessageUpdateContainer messageContainer)
        {
            var task = new UpdateDraftMessageTask(messageContainer);
            return await task.ExecuteAsync();
        }

        /// <summary>
        /// Update message
        /// </summary>
        /// <param name="messageContainer">MessageUpdateContainer</param>
        /// <param name="filterConditionContainer">FilterConditionContainer</param>
        /// <returns>list of updated MessageData</returns>
        public async Task<IList<MessageData>> UpdateMessagesAsync(IList<MessageUpdateContainer> messageContainer, FilterConditionContainer filterConditionContainer)
        {
            var task = new UpdateMessagesTask(messageContainer, filterConditionContainer);
            return await task.ExecuteAsync();
        }

        /// <summary>
        /// Delete message by message id
        /// </summary>
        /// <param name="messageIds">Message ids</param>
        /// <returns>deleted messageIds, not found contain MessageId as -1</returns>
        public async Task<IList<long>> DeleteMessagesAsync(IList<long> messageIds)
        {
            // Ids that are not found show up as -1 in the result, so the result has the same count
            // as the input and not only the deleted ids.
            var task = new DeleteMessagesTask(messageIds);
            return await task.ExecuteAsync();
        }

        /// <summary>
        /// Move messages asynchronous
        /// </summary>
        /// <param name="messageIds">The target messages</param>
        /// <param name="dstFolderId">destination folder</param>
        /// <param name="clearUid">Whether to clear the UID</param>
        /// <param name="filterConditionContainer">FilterConditionContainer</param>
        /// <param name="operation">ICustomMoveOperation</param>
        /// <returns>move results</returns>
        public Task<IList<MessageData>> MoveMessageAsync(IList<long> messageIds, long dstFolderId, bool clearUid, FilterConditionContainer filterConditionContainer, ICustomMoveOperation operation = null)
        {
            // An operation of null means the default move behaviour; clearUid decides whether the
            // moved messages keep their server UID.
            var task = new MoveMessageTask(messageIds, dstFolderId, clearUid, filterConditionContainer, operation);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Copy messages asynchronous 
        /// </summary>
        /// <param name="messageIds">The target messages</param>
        /// <param name="dstFolderId">destination folder</param>
        /// <param name="filterConditionContainer">FilterConditionContainer</param>
        /// <param name="cancellationToken">CancellationToken</param>
        /// <returns>copied messages</returns>
        public Task<IList<MessageData>> CopyMessageAsync(IList<long> messageIds, long dstFolderId, FilterConditionContainer filterConditionContainer, CancellationToken cancellationToken)
        {
            var task = new CopyMessageTask(messageIds, dstFolderId, filterConditionContainer, cancellationToken);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Delete a folder and move messages belonging to that folder to deleted messages folder.
        /// </summary>
        /// <param name="folderIds">Folder ids </param>
        /// <returns>Deleted folde result</returns>
        public Task<DeleteFolderResult> DeleteFolderAsync(IList<long> folderIds)
        {
            // Messages in the deleted folders are moved to the deleted-messages folder instead of
            // being removed.
            var task = new DeleteFolderTask(folderIds);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Get message list with rx by filter id
        /// </summary>
        /// <param name="filterId">Filter id</param>
        /// <param name="num">Num of message</param>
        /// <param name="messageIdFilter">Message Id filters</param>
        /// <param name="option">Message load option</param>
        /// <param name="olderTo">The time before the current earliest mail</param>
        /// <returns>Message list</returns>
        public IObservable<MessageData> GetMessageListByFilterIdRx(long filterId, int num, HashSet<long> messageIdFilter, MessageLoadOptionData option, long olderTo)
        {
            var task = new GetMessageListByFilterIdTask(filterId, num, messageIdFilter, option, olderTo);
            return task.ExecuteRx();
        }

        /// <summary>
        /// Rename folder asynchronous.
        /// </summary>
        /// <param name="folder">FolderData</param>
        /// <param name="newFolderName">new folder name</param>
        /// <returns>FolderData</returns>
        public Task<FolderData> RenameFolderAsync(FolderData folder, string newFolderName)
        {
            var task = new RenameFolderTask(folder, newFolderName);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Update unread-count on remote
        /// </summary>
        /// <param name="folderList">scope of update folders</param>
        /// <param name="remoteUnreadCountList">unread-count on remote</param>
        /// <returns>FolderData list for the change</returns>
        public Task<IList<FolderData>> UpdateRemoteUnreadCountAsync(IList<FolderData> folderList, IList<int> remoteUnreadCountList)
        {
            // The two lists are passed as they are, so they are expected to match position by
            // position, one count per folder.
            var task = new UpdateRemoteUnreadCountTask(folderList, remoteUnreadCountList);
            return task.ExecuteAsync();
        }

        #endregion

        #region Attachment

        /// <summary>
        /// Add the specified attachment information to the message asynchronous
        /// </summary>
        /// <param name="msgId">Message id</param>
        /// <param name="attachments">AttachmentData list</param>
        /// <param name="filterConditionContainer">FilterConditionContainer</param>
        /// <returns>Added AttachmentData list</returns>
        public Task<IList<AttachmentData>> AddAttachmentAsync(long msgId, IList<AttachmentData> attachments, FilterConditionContainer filterConditionContainer)
        {
            var task = new AddAttachmentTask(msgId, attachments, filterConditionContainer);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Delete attachment from Message
        /// </summary>
        /// <param name="msgId">MessageData id</param>
        /// <param name="attachments">AttachmentData list</param>
        /// <param name="filterConditionContainer">FilterConditionContainer</param>
        /// <returns>true removed, false no removed</returns>
        public Task<bool> RemoveAttachmentAsync(long msgId, IList<AttachmentData> attachments, FilterConditionContainer filterConditionContainer)
        {
            var task = new RemoveAttachmentTask(msgId, attachments, filterConditionContainer);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Update Attachment IsReceived asynchronous
        /// </summary>
        /// <param name="attachmentUrl">Attachment file url</param>
        /// <param name="size">File size</param>
        /// <returns>AttachmentData</returns>
        public Task<AttachmentData> UpdateAttachmentReceivedAsync(string attachmentUrl, int size)
        {
            var task = new UpdateAttachmentReceivedTask(attachmentUrl, size);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Update attachment type asynchronous
        /// </summary>
        /// <param name="attachmentUrl">AttachmentData url</param>
        /// <param name="type">Attachment type</param>
        /// <param name="filterConditionContainer">FilterConditionContainer</param>
        /// <returns>AttachmentData</returns>
        public Task<AttachmentData> UpdateAttachmentTypeAsync(string attachmentUrl, int type, FilterConditionContainer filterConditionContainer)
        {
            var task = new UpdateAttachmentTypeTask(attachmentUrl, type, filterConditionContainer);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Update attachment size-overed asynchronous
        /// </summary>
        /// <param name="attachmentUrl">AttachmentData url</param>
        /// <param name="size">File size</param>
        /// <returns>AttachmentData</returns>
        public Task<AttachmentData> UpdateAttachmentSizeOverAsync(string attachmentUrl, int size)
        {
            var task = new UpdateAttachmentSizeOverTask(attachmentUrl, size);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Get attachment by Url asynchronous
        /// </summary>
        /// <param name="attachmentUrl">AttachmentData Url</param>
        /// <returns>AttachmentData</returns>
        public Task<AttachmentData> GetAttachmentDataByUrlAsync(string attachmentUrl)
        {
            var task = new GetAttachmentDataByUrlTask(attachmentUrl);
            return task.ExecuteAsync();
        }

        #endregion
        #region Filter

        /// <summary>
        /// Create filter asynchronous
        /// </summary>
        /// <param name="data">FilterData</param>
        /// <returns>FilterData</returns>
        public Task<FilterData> CreateFilterAsync(FilterData data)
        {
            var task = new CreateFilterTask(data);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Apply Filtering rules
        /// </summary>
        /// <param name="filterId">FilterData id</param>
        /// <param name="filterConditionContainer">FilterConditionContainer</param>
        /// <returns>FilterData</returns>
        public Task<FilterData> ApplyFilteringRulesAsync(long filterId, FilterConditionContainer filterConditionContainer)
        {
            var task = new ApplyFilteringRulesTask(filterId, filterConditionContainer);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Reset filtered message
        /// </summary>
        /// <param name="messageId">MessageData id</param>
        /// <param name="filterConditionContainer">FilterConditionContainer</param>
        /// <returns>Processed result</returns>
        public Task ResetFilteredMessageAsync(long messageId, FilterConditionContainer filterConditionContainer)
        {
            // The single id is wrapped in a one-element array so that the list-based reset task
            // can be reused for one message.
            var task = new ResetFilteredMessageTask(new [] { messageId }, filterConditionContainer);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Update whether or not the mail is displayed grouped by mail-address in the filter
        /// </summary>
        /// <param name="filterId">FilterData Id</param>
        /// <param name="isMailGroupMode">true: Display, false: Not display</param>
        /// <returns>FilterData</returns>
        public Task<FilterData> UpdateIsMailGroupModeOnFilterAsync(long filterId, bool isMailGroupMode)
        {
            var task = new UpdateIsMailGroupModeOnFilterTask(filterId, isMailGroupMode);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Get the filter list
        /// </summary>
        /// <returns>FilterData list</returns>
        public Task<IList<FilterData>> GetFilterListAsync()
        {
            var task = new GetFilterListTask();
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Returns the number of unread messages for each FilterData specified in the filter Id
        /// </summary>
        /// <param name="filterIds">filterIds</param>
        /// <returns>FilterMessageData</returns>
        public Task<IList<FilterMessageData>> GetFilterUnreadCountListAsync(IList<int> filterIds)
        {
            var task = new GetFilterUnreadCountListTask(filterIds);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Delete filter
        /// </summary>
        /// <param name="filter"> FilterData id </param>
        /// <returns>none</returns>
        public Task DeleteFilterAsync(FilterData filter)
        {
            var task = new DeleteFilterTask(filter);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Update the filter
        /// </summary>
        /// <param name="filter">FilterData</param>
        /// <returns>FilterData</returns>
        public Task<FilterData> UpdateFilterAsync(FilterData filter)
        {
            var task = new UpdateFilterTask(filter);
            return task.ExecuteAsync();
        }

        #endregion

        #region Search

        /// <summary>
        /// Update the result of sending the message
        /// </summary>
        /// <param name="sentResultContainers">SentResultContainer</param>
        /// <param name="filterConditionContainer">FilterConditionContainer</param>
        /// <returns>list of updated MessageData</returns>
        public async Task<IList<MessageData>> UpdateMessagesForSentResultAsync(IList<SentResultContainer> sentResultContainers, FilterConditionContainer filterConditionContainer)
        {
            var task = new UpdateMessagesForSentResultTask(sentResultContainers, filterConditionContainer);
            return await task.ExecuteAsync();
        }

        /// <summary>
        /// Search the message
        /// </summary>
        /// <param name="condition">OperateCondition</param>
        /// <param name="filterConditionContainer">FilterConditionContainer</param>
        /// <param name="num">The number to be searched</param>
        /// <param name="option">Search target</param>
        /// <param name="messageIdFilter">message id filter</param>
        /// <returns>MessageData</returns>
        public IObservable<MessageData> SearchMessageRx(OperateConditionData condition, FilterConditionContainer filterConditionContainer, int num, HashSet<long> messageIdFilter, MessageLoadOptionData option)
        {
            var task = new SearchTask(condition, filterConditionContainer, num, messageIdFilter, option);
            return task.ExecuteRx();
        }

        /// <summary>
        /// Whether the message fits in the search result
        /// </summary>
        /// <param name="condition">OperateCondition</param>
        /// <param name="message">MessageData to be determined</param>
        /// <param name="filterConditionContainer">FilterConditionContainer</param>
        /// <returns>Meet the conditions or not</returns>
        public Task<bool> IsInSearchResultAsync(OperateConditionData condition, MessageData message, FilterConditionContainer filterConditionContainer)
        {
            var task = new IsInSearchResultTask(condition, message, filterConditionContainer);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Whether the message fits in the filter
        /// </summary>
        /// <param name="filter">FilterData</param>
        /// <param name="message">MessageData to be determined</param>
        /// <returns>Meet the conditions or not</returns>
        public Task<bool> IsInFilterAsync(FilterData filter, MessageData message)
        {
            var task = new IsInFilterTask(filter, message);
            return task.ExecuteAsync();
        }
        #endregion

        #region Remove Target Message

        /// <summary>
        /// Make Message for later deletion on sync
        /// </summary>
        /// <param name="msgId">MessageData id</param>
        /// <returns>whether succeeded</returns>
        public async Task<bool> UpdateMessageRemovedAsync(long msgId)
        {
            var task = new UpdateMessageRemovedTask(msgId);
            return await task.ExecuteAsync();
        }

        #endregion

        #region MailGroup

        /// <summary>
        /// Update whether or not the mail is displayed grouped by mail-address in the folder
        /// </summary>
        /// <param name="folderId">FolderData Id</param>
        /// <param name="isMailGroupMode">true: Display, false: Not display</param>
        /// <returns>FolderData</returns>
        public Task<FolderData> UpdateIsMailGroupModeOnFolderAsync(long folderId, bool isMailGroupMode)
        {
            var task = new UpdateIsMailGroupModeOnFolderTask(folderId, isMailGroupMode);
            return task.ExecuteAsync();
        }

        #endregion
        #region Message body

        /// <summary>
        /// Get MessageBodyData
        /// </summary>
        /// <param name="data">MessageData</param>
        /// <returns></returns>
        public async Task<string> GetMessageBodyDataAsync(MessageData data)
        {
            // Before calling GetMessageBodyData, MessageData is acquired without MessageBodyData.
            if (data.BodyData != null)
            {
                // The body is already loaded, so the store is not read again. A body of null means
                // "not loaded yet", not "empty"; an empty string is returned as it is.
                return await Task.FromResult(data.BodyData);
            }

            // When obtaining by search etc., obtains the target data.
            var task = new GetMessageBodyDataByMessageIdTask(data.MessageId);
            // Reached when the message was loaded without its body, for example from a search
            // result. Only MessageId is used, so the other fields of data may be stale.
            return await task.ExecuteAsync();
        }

        /// <summary>
        /// Get Html InnerText
        /// </summary>
        /// <param name="data">MessageData</param>
        /// <returns></returns>
        public async Task<string> GetHtmlInnerTextAsync(MessageData data)
        {
            // The inner text is always read from the store by MessageId, even when data already
            // carries BodyData.
            var task = new GetHtmlInnerTextByMessageIdTask(data.MessageId);
            return await task.ExecuteAsync();
        }

        #endregion
        #region IPhoneSync

        /// <summary>
        /// Obtain the body data of the original message
        /// </summary>
        /// <param name="msgId">MessageData id</param>
        /// <returns>Body data</returns>
        public async Task<byte[]> GetMessageBodyOriginalDataAsync(long msgId)
        {
            var task = new GetMessageBodyOriginalDataByMessageIdTask(msgId);
            return await task.ExecuteAsync();
        }

        #endregion

        #region Mail group

        /// <summary>
        /// Get mail group in the folder.
        /// </summary>
        /// <param name="folderId">Folder id</param>
        /// <param name="num">Number of acquisition</param>
        /// <param name="olderTo">Mail group start time</param>
        /// <returns>MailGroupData list</returns>
        public IObservable<MailGroupData> GetMailGroupInFolderRx(long folderId, int num, long olderTo)
        {
            var task = new GetMailGroupInFolderTask(folderId: folderId, num: num, olderTo: olderTo);
            return task.ExecuteRx();
        }

        /// <summary>
        /// Acquires the message list in the mail group corresponding to addressHash in the folder.
        /// </summary>
        /// <param name="folderId">Target folder id</param>
        /// <param name="addressHash">The hash value that is unique Address of the mailgroup</param>
        /// <param name="num">Number to be acquired</param>
        /// <param name="messageIdFilter">Messageid filter</param>
        /// <param name="option">MessageLoadOption</param>
        /// <param name="olderTo">Mail group start time</param>
        /// <returns>MessageData list</returns>
        public IObservable<MessageData> GetMessageListInMailGroupRx(long folderId, string addressHash, int num, HashSet<long> messageIdFilter, MessageLoadOptionData option, long olderTo)
        {
            var task = new GetMessageListInMailGroupTask(folderId, addressHash, num, messageIdFilter, option, olderTo);
            return task.ExecuteRx();
        }

        /// <summary>
        /// Acquire the mailgroup in the folder corresponding to addressHash.
        /// </summary>
        /// <param name="folderId">Folder Id</param>
        /// <param name="addressHash">Address that represents the mailgroup</param>
        /// <returns>MailGroupData</returns>
        public Task<MailGroupData> GetMailGroupInFolderWithAddressHash(long folderId, string addressHash)
        {
            var task = new GetMailGroupInFolderWithAddressHashTask(folderId, addressHash);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Get mail group in the filter.
        /// </summary>
        /// <param name="filterId">Target filter id</param>
        /// <param name="num">Number to be acquired</param>
        /// <param name="olderTo">The time before the current earliest mail</param>
        /// <returns>MailGroupData list</returns>
        public IObservable<MailGroupData> GetMailGroupInFilterRx(long filterId, int num, long olderTo)
        {
            var task = new GetMailGroupInFilterTask(filterId: filterId, num: num, olderTo: olderTo);
            return task.ExecuteRx();
        }

        /// <summary>
        /// Get message list in the mail group corresponding to addressHash in the filter
        /// </summary>
        /// <param name="filterId">Filter Id</param>
        /// <param name="addressHash">Address that represents the mailgroup</param>
        /// <param name="num">Number to be acquired</param>
        /// <param name="messageIdFilter">Messageid filter</param>
        /// <param name="option">MessageLoadOption</param>
        /// <param name="olderTo">The time before the current earliest mail</param>
        /// <returns>MessageData list</returns>
        public IObservable<MessageData> GetFilterMessageListInMailGroupRx(long filterId, string addressHash, int num, HashSet<long> messageIdFilter, MessageLoadOptionData option, long olderTo)
        {
            var task = new GetFilterMessageListInMailGroupTask(filterId, addressHash, num, messageIdFilter, option, olderTo);
            return task.ExecuteRx();
        }

        #endregion

        #region Update message UID
        /// <summary>
        /// Update UIDs of messages
        /// </summary>
        /// <param name="messageIdAndUid">MessageIds and Uids to update</param>
        /// <returns>isSuccess</returns>
        public Task<bool> UpdateUidWithMessageId(Dictionary<long, long> messageIdAndUid)
        {
            var task = new UpdateUidWithMessageIdTask(messageIdAndUid);
            return task.ExecuteAsync();
        }
        #endregion

        #region GetMessagesByAttachmentUrl

        /// <summary>
        /// Get messages by attachment url
        /// </summary>
        /// <param name="attachmentUrl">AttachmentData url</param>
        /// <returns>MessageData list</returns>
        public Task<IList<MessageData>> GetMessagesByAttachmentUrl(string attachmentUrl)
        {
            var task = new GetMessagesByAttachmentUrlTask(attachmentUrl);
            return task.ExecuteAsync();
        }
        #endregion

        /// <summary>
        /// Get the number of all existing messages
        /// </summary>
        /// <returns>Number of messages</returns>
        public Task<int> GetAllMessageCountAsync()
        {
            var task = new GetAllMessageCountTask();
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Update folder
        /// </summary>
        /// <param name="folderContainer">FolderUpdateContainer</param>
        /// <returns>FolderData list</returns>
        public Task<IList<FolderData>> UpdateFolderAsync(IEnumerable<FolderUpdateContainer> folderContainer)
        {
            var task = new UpdateFolderTask(folderContainer);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Get LocalDataServiceFolderUpdaterContainerBuilder
        /// </summary>
        /// <param name="folderId">Folder id</param>
        /// <returns>LocalDataServiceFolderUpdaterContainerBuilder</returns>
        public ILocalDataServiceFolderUpdaterContainerBuilder GetFolderUpdateContainerBuilder(long folderId)
        {
            var builderFolderData = new LocalDataServiceFolderUpdaterContainerBuilder(folderId);
            return builderFolderData;
        }

        /// <summary>
        /// Get the distribution conditions set in the given folder
        /// </summary>
        /// <param name="folderIds">Folder ids</param>
        /// <returns>Distribution list</returns>
        public Task<IList<DistributionData>> GetDistributionListAsync(IEnumerable<long> folderIds)
        {
            var task = new GetDistributionListTask(folderIds);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Distribute the given message according to the distribution conditions
        /// </summary>
        /// <param name="messageId">Message id</param>
        /// <returns>Distribution result</returns>
        public Task<DistributionResultData> DistributeMessageAsync(long messageId)
        {
            var task = new DistributeMessageTask(messageId);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Acquires a message that duplicates the specified message against a specified value in a specified folder.
        /// </summary>
        /// <param name="accountId">Account id</param>
        /// <param name="fieldConditionList">FieldConditionList</param>
        /// <returns>A list of duplicate messages under the specified conditions</returns>
        public Task<IList<DuplicationResultData>> GetDuplicateConditionsAsync(int accountId, IList<FieldConditionData> fieldConditionList)
        {
            var task = new GetDuplicateConditionsTask(accountId, fieldConditionList);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Distribute the messages included in the specified folder to the destination folder according to the distribution condition
        /// </summary>
        /// <param name="sourceFolders">Folders to target for distribution</param>
        /// <param name="cancellationToken">CancellationToken</param>
        /// <returns>DistributionResultStatus</returns>
        public IObservable<(MessageData Message, DistributionResultData Result)> DistributeFolderRx(IList<long> sourceFolders, CancellationToken cancellationToken)
        {
            var task = new DistributeFolderTask(sourceFolders, cancellationToken);
            return task.ExecuteRx();
        }

        #region SyncOperation

        /// <summary>
        /// Add sync operation asychronously
        /// </summary>
        /// <param name="accountId">ID of the operated account</param>
        /// <param name="operation">Operation</param>
        /// <returns>Result of adding</returns>
        public Task<bool> AddSyncOperationAsync(int accountId, string operation)
        {
            var task = new AddSyncOperationTask(accountId, operation);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Get sync operation asychronously
        /// </summary>
        /// <param name="accountId">ID of the operated account</param>
        /// <returns>List of sync operation</returns>
        public Task<List<SyncOperationData>> GetSyncOperationAsync(int accountId)
        {
            var task = new GetSyncOperationTask(accountId);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Delete sync operation asychronously
        /// </summary>
        /// <param name="id">ID of the SyncOperationData by which DB manages</param>
        /// <returns>Result of deleting</returns>
        public Task<bool> DeleteSyncOperationAsync(long id)
        {
            var task = new DeleteSyncOperationTask(id);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Update sync operation asychronously
        /// </summary>
        /// <param name="dic">Dictionary of (id and operation)</param>
        /// <returns>Result of updating</returns>
        public Task<bool> UpdateSyncOperationAsync(Dictionary<long, string> dic)
        {
            var task = new UpdateSyncOperationTask(dic);
            return task.ExecuteAsync();
        }
        #endregion

        #region BackupInfo
        /// <summary>
        /// Update backup info
        /// </summary>
        /// <param name="backupData">Information pertaining to backup data</param>
        /// <returns>BackupInfoData</returns>
        public Task<BackupInfoData> UpdateBackupInfoAsync(BackupInfoData backupData)
        {
            var task = new UpdateBackupInfoTask(backupData);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Get backup info
        /// </summary>
        /// <returns>BackupInfoData</returns>
        public Task<BackupInfoData> GetBackupInfoAsync()
        {
            var task = new GetBackupInfoTask();
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Update backup size
        /// </summary>
        /// <param name="backupData">Information pertaining to backup data</param>
        /// <returns>BackupInfoData</returns>
        public Task<BackupInfoData> UpdateBackupSizeAsync(BackupInfoData backupData)
        {
            var task = new UpdateBackupSizeTask(backupData);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Update NeedNotifyShouldReduceMailData of backup data
        /// </summary>
        /// <param name="backupData">Information pertaining to backup data</param>
        /// <returns>BackupInfoData</returns>
        public Task<BackupInfoData> UpdateBackupNeedNotifyShouldReduceMailDataAsync(BackupInfoData backupData)
        {
            var task = new UpdateBackupNeedNotifyShouldReduceMailDataTask(backupData);
            return task.ExecuteAsync();
        }
        #endregion

        #region InfoAddress
        /// <summary>
        /// Create InfoAddressData list
        /// </summary>
        /// <param name="infoAddressDataList">InfoAddressData list</param>
        /// <returns>Whether the processed result is successful</returns>
        public Task<bool> CreateInfoAddressListAsync(IList<string> infoAddressDataList)
        {
            var task = new CreateInfoAddressListTask(infoAddressDataList);
            return task.ExecuteAsync();
        }


        /// <summary>
        /// Get InfoAddressData list
        /// </summary>
        /// <returns>InfoAddressData list</returns>
        public Task<IList<string>> GetInfoAddressListAsync()
        {
            var task = new GetInfoAddressListTask();
            return task.ExecuteAsync();
        }
        #endregion

        #region DefinedProfileIcon
        /// <summary>
        /// Update the defined profile icon list asynchronous
        /// </summary>
        /// <param name="definedProfileIconData">DefinedProfileIconData</param>
        /// <returns>Whether the processed result is successful</returns>
        public Task<bool> CreateDefinedProfileIconListAsync(IEnumerable<DefinedProfileIconData> definedProfileIconData)
        {
            var task = new CreateDefinedProfileIconListTask(definedProfileIconData);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Get the defined profile icon list asynchronous
        /// </summary>
        /// <returns>DefinedProfileIconData list</returns>
        public Task<IList<DefinedProfileIconData>> GetDefinedProfileIconListAsync()
        {
            var task = new GetDefinedProfileIconListTask();
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Register the defined profile icon file name.
        /// </summary>
        /// <param name="address">Email address</param>
        /// <param name="fileName">File name</param>
        /// <returns>DefinedProfileIconData</returns>
        public Task<DefinedProfileIconData> RegisterDefinedProfileIconFileAsync(string address, string fileName)
        {
            var task = new RegisterDefinedProfileIconFileTask(address, fileName);
            // This calls ExcecuteAsync, spelled that way on this task, and not ExecuteAsync like
            // the other tasks.
            return task.ExcecuteAsync();
        }

        #endregion

        #region UpdateInformation
        /// <summary>
        /// Create update information data asynchronous
        /// </summary>
        /// <param name="updateInformationData">UpdateInformationData</param>
        /// <returns>UpdateInformationData</returns>
        public Task<UpdateInformationData> CreateUpdateInformationAsync(UpdateInformationData updateInformationData)
        {
            var task = new CreateUpdateInformationTask(updateInformationData);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Get update information data asynchronous
        /// </summary>
        /// <returns>UpdateInformationData</returns>
        public Task<UpdateInformationData> GetUpdateInformationAsync()
        {
            var task = new GetUpdateInformationTask();
            return task.ExecuteAsync();
        }
        #endregion

        #region NotifyUpdate
        /// <summary>
        /// Create the update notification setting.
        /// </summary>
        /// <param name="container">UpdateNotificationSettingsContainer</param>
        /// <returns>NotifyUpdateSettingData</returns>
        public Task<NotifyUpdateSettingData> CreateNotifyUpdateSettingAsync(UpdateNotificationSettingsContainer container)
        {
            var task = new CreateNotifyUpdateSettingTask(container);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Get the update notification setting.
        /// </summary>
        /// <returns>NotifyUpdateSettingData</returns>
        public Task<NotifyUpdateSettingData> GetNotifyUpdateSettingAsync()
        {
            var task = new GetNotifyUpdateSettingTask();
            return task.ExecuteAsync();
        }
        #endregion

        #region Settings

        /// <summary>
        /// Update settings data asynchronous
        /// </summary>
        /// <param name="settingsContainer">Settings container</param>
        /// <returns>Settings data</returns>
        public Task<SettingsData> UpdateSettingsDataAsync(SettingsContainer settingsContainer)
        {
            var task = new UpdateSettingsDataTask(settingsContainer);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Get settings data
        /// </summary>
        /// <returns>Settings data</returns>
        public Task<SettingsData> GetSettingsDataAsync()
        {
            var task = new GetSettingsDataTask();
            return task.ExecuteAsync();
        }

        #endregion

        #region SystemInfo

        /// <summary>
        /// Update system info data asynchronous
        /// </summary>
        /// <param name="systemInfoContainer">System info container</param>
        /// <returns>System info data</returns>
        public Task<SystemInfoData> UpdateSystemInfoDataAsync(SystemInfoContainer systemInfoContainer)
        {
            var task = new UpdateSystemInfoDataTask(systemInfoContainer);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Get system info data
        /// </summary>
        /// <returns>System info data</returns>
        public Task<SystemInfoData> GetSystemInfoDataAsync()
        {
            var task = new GetSystemInfoDataTask();
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Update device information data asynchronous
        /// </summary>
        /// <param name="deviceInformationContainer">Device information container</param>
        /// <returns>Device information data</returns>
        public Task<DeviceInformationData> UpdateDeviceInformationAsync(DeviceInformationContainer deviceInformationContainer)
        {
            var task = new UpdateDeviceInformationTask(deviceInformationContainer);
            return task.ExecuteAsync();
        }


        /// <summary>
        /// Get device information data
        /// </summary>
        /// <returns>Device information data</returns>
        public Task<DeviceInformationData> GetDeviceInformationAsync()
        {
            var task = new GetDeviceInformationTask();
            return task.ExecuteAsync();
        }

        #endregion

        #region Database
        /// <summary>
        /// Get database information
        /// </summary>
        /// <returns>Database information</returns>
        public Task<DatabaseInformationData> GetDatabaseInformationAsync()
        {
            var task = new DatabaseInformationTask();
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Database compaction
        /// </summary>
        /// <returns>Database information</returns>
        public Task<bool> DatabaseCompactionAsync()
        {
            var task = new DatabaseCompactionTask();
            return task.ExecuteAsync();
        }
        #endregion

        #region AutoResend
        /// <summary>
        /// /// Update AutoResendData asynchronous
        /// </summary>
        /// <param name="autoReSendInfoData">AutoResendData</param>
        /// <returns>AutoResendData</returns>
        public Task<AutoReSendInfoData> UpdateAutoReSendInfoAsync(AutoReSendInfoData autoReSendInfoData)
        {
            var task = new UpdateAutoReSendInfoTask(autoReSendInfoData);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Get AutoResendData in messageId
        /// </summary>
        /// <param name="messageId">targetedMessageId</param>
        /// <returns>AutoResendData</returns>
        public Task<AutoReSendInfoData> GetAutoReSendInfoAsync(long messageId)
        {
            var task = new GetAutoReSendInfoTask(messageId);
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Get all AutoResendData
        /// </summary>
        /// <returns>AutoResendData list</returns>
        public Task<IList<AutoReSendInfoData>> GetAllAutoReSendInfoAsync()
        {
            var task = new GetAllAutoReSendInfoTask();
            return task.ExecuteAsync();
        }

        /// <summary>
        /// Get all AutoResendData
        /// </summary>
        /// <returns>AutoResendData list</returns>
        public IList<AutoReSendInfoData> GetAllAutoReSendInfo()
        {
            var task = new GetAllAutoReSendInfoTask();
            // This is the synchronous twin of GetAllAutoReSendInfoAsync. It uses the same task
            // type and blocks the caller.
            return task.Execute();
        }

        /// <summary>
        /// Delete AutoResendData in messageId
        /// </summary>
        /// <param name="messageId">targetedMessageId</param>
        /// <returns>Whether the deletion was successful</returns>
        public Task<bool> DeleteAutoReSendInfoAsync(long messageId)
        {
            var task = new DeleteAutoReSendInfoTask(messageId);
            return task.ExecuteAsync();
        }
        #endregion

        /// <summary>
        /// Updates message body.
        /// </summary>
        /// <param name="msgId">Message id</param>
        /// <param name="body">Message body</param>
        /// <param name="brokenTail">Has broken tail or not</param>
        /// <param name="filterConditionContainer">FilterConditionContainer</param>
        /// <returns>Processed result</returns>
        public bool AppendMailBody(long msgId, byte[] body, bool brokenTail, FilterConditionContainer filterConditionContainer)
        {
            // Only this method passes the HTML utility proxy to a task. A new task is built on
            // every call, so no state carries over between appended chunks except what is stored.
            var task = new AppendMailBodyTask(_htmlUtilityProxy, filterConditionContainer);
            // This runs synchronously on the calling thread and blocks until the write finishes.
            return task.Execute(msgId, body, brokenTail);
        }

        /// <summary>
        /// Gets the UID of the current processing target.
        /// </summary>
        /// <returns>The UID of the current processing target</returns>
        public long GetFetchingUid()
        {
            var task = new GetFetchingUidTask();
            return task.Execute();
        }

        /// <summary>
        /// Gets the latest UID.
        /// </summary>
        /// <returns>The UID of the current processing target, or invalid values</returns>
        public long GetLatestUid()
        {
            var task = new GetLatestUidTask();

            // The result can be -1 after ClearLatestUid, so callers must treat negative values as
            // "no latest UID".
            return task.Execute();
        }

        /// <summary>
        /// Sets the latest UID.
        /// </summary>
        /// <param name="uid">The UID to be set</param>
        /// <returns>Uid is successful or not</returns>
        public bool SetLatestUid(long uid)
        {
            // A negative UID is refused here and never reaches the store, because -1 is reserved
            // as the "cleared" value written by ClearLatestUid; a caller passing -1 gets false
            // instead of clearing.
            if (uid < 0)
            {
                // Nothing is written on this path, so the stored latest UID keeps its previous
                // value.
                return false;
            }
            var task = new SetLatestUidTask(uid);
            var result = task.Execute();

            return result;
        }

        /// <summary>
        /// Clears the latest UID.
        /// </summary>
        /// <returns>Uid is cleared or not</returns>
        public bool ClearLatestUid()
        {
            // -1 marks the latest UID as cleared. This call bypasses the negative check in
            // SetLatestUid, so it is the only way to store that value.
            var task = new SetLatestUidTask(-1L);

            var result = task.Execute();

            return result;
        }

        /// <summary>
        /// Gets the UID of obtained new email.
        /// According to acquisition status, priority is given to the head side in the following order.
        /// 1. Negative uid in FetchingUid
        /// 2. Negative uid format UnfetchedUid
        /// 3. LatestUid
        /// </summary>
        /// <returns>The UID of the current processing target, or invalid values</returns>
        public long GetUnfetchedUid()
        {
            var task = new GetUnfetchedUidTask();

            // The value follows the priority in the summary: a negative fetching UID first, then a
            // negative unfetched UID, then the latest UID.
            var uid = task.Execute();

            return uid;
        }

        /// <summary>
        /// Registers the UID of the current processing target.
        /// </summary>
        /// <param name="uid">The UID of the current processing target</param>
        /// <returns>Registration was successful or not</returns>
        public bool RegisterFetchingUid(long uid)
        {
            var task = new RegisterFetchingUidTask(uid);

            var result = task.Execute();

            return result;
        }

        /// <summary>
        /// Register the negative UID of the new received email.
        /// </summary>
        /// <param name="accountId">Account ID</param>
        /// <param name="uid">negative UID assigned to the new received email.</param>
        /// <param name="userId">UserID received from the server.</param>
        /// <returns>Registration was successful or not</returns>
        public bool RegisterUnfetchedUid(int accountId, long uid, string userId)
        {
            var task = new RegisterUnfetchedUidTask(accountId, uid, userId);

            var result = task.Execute();

            return result;
        }

        /// <summary>
        /// Check whether the UID has already been fetched.
        /// </summary>
        /// <param name="accountId">Account ID</param>
        /// <param name="uid">UID please check</param>
        /// <param name="userId">UserID received from the server.</param>
        /// <returns>Judgment result</returns>
        public bool GetIsExistingUid(int accountId, long uid, string userId)
        {
            var task = new GetIsExistingUidTask(accountId, uid, userId);

            var result = task.Execute();

            return result;
        }

        /// <summary>
        /// Provides the information about the storage destination of the mail body.
        /// </summary>
        /// <param name="msgId">Message id</param>
        /// <returns>The information about the storage destination of the mail body.[0]=Rgion,[1]=Logical number,[2]=Stratr position,[3]=DataSize,,[4]=Not used, or null</returns>
        public byte[] GetMailBodyLocation(long msgId)
        {
            // The returned bytes hold the location fields in the order given in the summary, or
            // null when no location is known.
            var task = new GetMailBodyLocationTask(msgId);

            var result = task.Execute();

            return result;
        }

        /// <summary>
        /// Sets that the master-data resides on a server other than Real server.
        /// </summary>
        /// <param name="hasRest">Judgment result</param>
        public void SetRestMainOnRealServer(bool hasRest)
        {
            var task = new SetRestMainOnRealServerTask(hasRest);

            task.Execute();
        }

        /// <summary>
        /// Gets the UID of a mail that server knows that.
        /// </summary>
        /// <returns>The UID of a mail that server knows that</returns>
        public long? GetSignalUid()
        {
            var task = new GetSignalUidTask();

            // A null result means no signal UID is stored; it is not the same as zero.
            var uid = task.Execute();

            return uid;
        }
        /// <summary>
        /// Sets the UID of a mail that server knows that.
        /// </summary>
        /// <param name="signalUid">The UID to set</param>
        public void SetSignalUid(long signalUid)
        {
            var task = new SetSignalUidTask(signalUid);

            task.Execute();
        }

        /// <summary>
        /// Registers that the message is removed from server.
        /// </summary>
        /// <param name="accountId">Account ID</param>
        /// <param name="uid">The UID removed from server</param>
        /// <param name="userId">The UserID received from the server.</param>
        public void SetUidHasBeenRemoved(int accountId, long uid, string userId)
        {
            var task = new SetUidHasBeenRemovedTask(accountId, uid, userId);

            task.Execute();
        }

        /// <summary>
        /// Set back to the value at the beginning of the syncing.
        /// </summary>
        public Task ResetMImapUserInfoAsync()
        {
            // This resets the user info to its values at the start of the sync.
            var task = new ResetMImapUserInfoTask();

            return task.ExecuteAsync();
        }

        /// <summary>
        /// Calculate the virtual message size of the folder
        /// </summary>
        /// <param name="folderIds">List of target folder IDs</param>
        /// <returns>Virtual message size</returns>
        public double CalculateVMessageSize(IList<long> folderIds)
        {
            // This runs synchronously; for a long folder list the caller is blocked until the
            // whole size is computed.
            var task = new CalculateVMessageSizeTask(folderIds);

            return task.Execute();
        }

        /// <summary>
        /// Release BodyData over the time period
        /// </summary>
        /// <param name="timeount">Timeount[millisecond]</param>
        /// <returns>Task</returns>
        public Task PutOutBodyDataAsync(long timeount)
        {
            // The argument is a time span in milliseconds. Bodies older than this are released
            // from memory, and the stored data stays in place.
            var task = new PutOutBodyDataTask(timeount);

            return task.ExecuteAsync();
        }
    }
}

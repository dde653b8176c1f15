/*
 * Reads and updates locally stored mail messages, attachments, search text and server UID
 * bookkeeping in Realm databases. Each task takes its inputs in the constructor and then runs one
 * Execute pass, usually through Task.Run or Observable.Defer. Each pass opens a fresh Realm from
 * DefaultRealmFactory and disposes it before returning. Message-updating tasks make all their
 * changes in one write transaction and run ApplyFilterTask on the affected message ids before
 * Commit. Body files in local storage are deleted only once the commit outcome is known. Search
 * text lives in a separate Realm per search table and is written through its own Write call, and
 * the UID tasks share the first ServerInfoObject row, creating it with -1 values when none exists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System;
using BelriVo.Core.Data.Models;
using System.Reactive.Linq;
using BelriVo.Core.Data.Models.Data;
using BelriVo.Core.Data.Models.Tasks;
using BelriVo.Core.Utility;
using System.Text;

namespace BelriVo.Core.Data
{
    /// <summary>
    /// Looks up one attachment by URL, used as the Realm primary key, and returns its data form, or
    /// null when the URL is null or empty or no attachment matches.
    /// </summary>
    internal class GetAttachmentDataByUrlTask
    {
        string _attachmentUrl { get; }

        internal GetAttachmentDataByUrlTask(string attachmentUrl)
        {
            _attachmentUrl = attachmentUrl;
        }
        internal Task<AttachmentData> ExecuteAsync()
        {
            return Task.Run(() => {
                return GetAttachmentData();
            });
        }

        AttachmentData GetAttachmentData()
        {
            AttachmentData result = null;
            if(string.IsNullOrEmpty(_attachmentUrl))
            {
                return null;
            }
            // The conversion to AttachmentData happens inside the using block, so the Realm is
            // still open when the object is read.
            using (var realm = new DefaultRealmFactory().GetInstance())
            {
                var targetAttachment = realm.Find<AttachmentObject>(_attachmentUrl);
                if (targetAttachment != null)
                {
                    result = targetAttachment.ToAttachmentData();
                }
            }
            return result;
        }
    }
    /// <summary>
    /// Replaces one message's body, reruns filters for the body change, and emits the updated
    /// message once on success.
    /// </summary>
    internal class UpdateMessageBodyTask
    {
        MessageData _messageBody { get; }
        IEnumerable<long> _searchTargetFolderIds { get; }
        IEnumerable<string> _registerdAddresses { get; }
        IEnumerable<string> _fromAddresses { get; }
        /// <summary>
        /// The filter id and address sequences are copied into new lists, so later changes to the
        /// container do not affect this task.
        /// </summary>
        internal UpdateMessageBodyTask(MessageData messageBody, FilterConditionContainer filterConditionContainer)
        {
            _messageBody = messageBody;
            _searchTargetFolderIds = new List<long>(filterConditionContainer.SearchTargetFolderIds);
            _registerdAddresses = new List<string>(filterConditionContainer.RegisterdAddresses);
            _fromAddresses = new List<string>(filterConditionContainer.FromAddresses);
        }
        /// <summary>
        /// Defer postpones the work until subscription, and each subscription runs Execute again on
        /// the thread pool. The observable emits nothing when the message id is not found.
        /// </summary>
        internal IObservable<MessageData> ExecuteRx()
        {
            return Observable.Defer(async () => {
                return await Task.Run(() => {
                    return Execute();
                });
            });
        }

        IObservable<MessageData> Execute()
        {
            using (var realm = new DefaultRealmFactory().GetInstance())
            {
                using (var transaction = realm.BeginWrite())
                {
                    var messageBodyBefore = new List<MessageData>();
                    // When no message has this id, the transaction is disposed without Commit and
                    // an empty observable is returned.
                    var messageObject = realm.Find<MessageObject>(_messageBody.MessageId);
                    if (messageObject != null)
                    {
                        // SetMessageBody receives this list, and the paths it holds are deleted
                        // from local storage only after Commit succeeds.
                        var localStoragePathList = new List<string>();
                        messageObject.SetMessageBody(realm, _messageBody, localStoragePathList, new CalculateSearchTableSizeImp());
                        // SetMessageBody runs before this try. Conversion, filtering and Commit
                        // run inside it, and any failure there deletes the files now referenced by
                        // the message's body URLs, rethrows, and leaves the transaction
                        // uncommitted.
                        try
                        {
                            // The snapshot is taken after the body change but before
                            // ApplyFilterTask runs, so the emitted data does not show changes made
                            // by the filter pass.
                            var messageData = messageObject.ToMessageData();
                            messageBodyBefore.Add(messageData);
                            // Only the Body reason is passed, so the filter pass is told that only
                            // the body changed.
                            var filterUpdateReasons = new HashSet<FilterUpdateReason>() { FilterUpdateReason.Body };
                            var applyFilterTask = new ApplyFilterTask(_searchTargetFolderIds, new long[] { messageObject.MessageId }, _registerdAddresses, _fromAddresses, filterUpdateReasons);
                            applyFilterTask.Execute(realm);
                            transaction.Commit();
                            foreach (var bodyLocalStoragePath in localStoragePathList)
                            {
                                LocalStorageUtility.DeleteFile(bodyLocalStoragePath);
                            }
                        }
                        catch
                        {
                            LocalStorageUtility.DeleteFile(messageObject.BodyOriginalDataUrl);
                            LocalStorageUtility.DeleteFile(messageObject.BodyDataUrl);
                            throw;
                        }
                    }
                    return messageBodyBefore.ToObservable();
                }
            }
        }
    }

    /// <summary>
    /// Applies a batch of per-message field updates in one transaction and returns a snapshot of
    /// every message that was found.
    /// </summary>
    public class UpdateMessagesTask
    {
        IEnumerable<MessageUpdateContainer> _messageContainer { get; }
        IEnumerable<long> _searchTargetFolderIds { get; }
        IEnumerable<string> _registerdAddresses { get; }
        IEnumerable<string> _fromAddresses { get; }

        internal UpdateMessagesTask(IEnumerable<MessageUpdateContainer> messageContainer, FilterConditionContainer filterConditionContainer)
        {
            // Copying the containers into a list lets Execute enumerate them without depending on
            // the caller's sequence afterwards.
            _messageContainer = new List<MessageUpdateContainer>(messageContainer);
            _searchTargetFolderIds = new List<long>(filterConditionContainer.SearchTargetFolderIds);
            _registerdAddresses = new List<string>(filterConditionContainer.RegisterdAddresses);
            _fromAddresses = new List<string>(filterConditionContainer.FromAddresses);
        }
        internal Task<IList<MessageData>> ExecuteAsync()
        {
            return Task.Run(() => {
                return Execute();
            });
        }

        IList<MessageData> Execute()
        {
            var messageUpdated = new List<MessageData>();
            using (var realm = new DefaultRealmFactory().GetInstance())
            {
                using (var transaction = realm.BeginWrite())
                {
                    var calculateSearchTableSize = new CalculateSearchTableSizeImp();
                    var updatedMessages = new List<long>();
                    // Ids with no stored message are skipped silently and do not appear in the
                    // returned list.
                    foreach (var message in _messageContainer)
                    {
                        var messageObject = realm.Find<MessageObject>(message.MessageId);
                        if (messageObject != null)
                        {
                            // Updaters are applied in order. Each one whose ShouldUpdateFilter is
                            // true adds the id, so a message with two such updaters adds it twice,
                            // and the Distinct below reduces that to one entry.
                            foreach (var messageUpdater in message.UpdateContainer)
                            {
                                messageUpdater.ApplyValue(realm, messageObject, calculateSearchTableSize);

                                if (messageUpdater.ShouldUpdateFilter)
                                {
                                    updatedMessages.Add(message.MessageId);
                                }
                            }
                            // The snapshot reflects all updaters but is taken before
                            // ApplyFilterTask runs.
                            var messageData = messageObject.ToMessageData();
                            messageUpdated.Add(messageData);
                        }
                    }
                    // This call passes no update reasons, unlike the body task. It runs even when
                    // no updater asked for a filter update, with an empty id list.
                    var applyFilterTask = new ApplyFilterTask(_searchTargetFolderIds, updatedMessages.Distinct(), _registerdAddresses, _fromAddresses);
                    applyFilterTask.Execute(realm);
                    // One Commit covers every message, so an exception before this point writes
                    // none of the updates.
                    transaction.Commit();
                }
            }
            return messageUpdated;
        }
    }

    /// <summary>
    /// Removes messages from Realm, clears their search text rows, then deletes their body and
    /// attachment files, and returns the ids actually removed.
    /// </summary>
    internal class DeleteMessagesTask
    {
        IList<long> MessageIds { get; }
        internal DeleteMessagesTask(IList<long> messageIds)
        {
            MessageIds = new List<long>(messageIds);
        }
        /// <summary>
        /// There is no Task.Run here, so the Realm work runs on the caller's thread until the first
        /// DeleteFileAsync await.
        /// </summary>
        internal async Task<IList<long>> ExecuteAsync()
        {
            return await Execute();
        }

        async Task<IList<long>> Execute()
        {
            using (var realm = new DefaultRealmFactory().GetInstance())
            {
                IList<long> results;
                IList<string> storages;
                using (var transaction = realm.BeginWrite())
                {
                    results = new List<long>();
                    storages = new List<string>();
                    // For each message that exists, both body paths are collected when non-empty.
                    // Every attachment URL is collected without an emptiness check.
                    foreach (var messageId in MessageIds)
                    {
                        var messageObject = realm.Find<MessageObject>(messageId);
                        if (messageObject != null)
                        {
                            if (!string.IsNullOrEmpty(messageObject.BodyDataUrl))
                            {
                                storages.Add(messageObject.BodyDataUrl);
                            }
                            if (!string.IsNullOrEmpty(messageObject.BodyOriginalDataUrl))
                            {
                                storages.Add(messageObject.BodyOriginalDataUrl);
                            }

                            foreach (var att in messageObject.Attachment) {
                                storages.Add(att.Url);
                            }
                            // The search text Realm for this message's search table is a separate
                            // database. Its Write commits on its own, before and apart from the
                            // outer transaction.
                            using (var realmSearchText = new SearchTextRealmFactory(messageObject.SearchTable.SearchTableId).GetInstance())
                            {
                                realmSearchText.Write(() => {
                                    var searchTextTarget = realmSearchText.Find<SearchTextObject>(messageId);
                                    if (searchTextTarget != null)
                                    {
                                        realmSearchText.Remove(searchTextTarget);
                                    }
                                });
                            }
                            // The id is recorded only after removal, so ids with no stored message
                            // are left out of the results.
                            messageObject.RemoveFromRealm(realm);
                            results.Add(messageId);
                        }
                    }
                    transaction.Commit();
                }
                // Files are deleted one at a time, only after the main transaction has committed
                // and been disposed.
                foreach (var path in storages)
                {
                    await LocalStorage.DeleteFileAsync(path);
                }
                return results;
            }
        }

    }

    /// <summary>
    /// Returns a message body as a string: first from the file at BodyDataUrl, otherwise from the
    /// inline BodyData field.
    /// </summary>
    internal class GetMessageBodyDataByMessageIdTask
    {
        long MessageId { get; }
        internal GetMessageBodyDataByMessageIdTask(long msgId)
        {
            MessageId =  msgId;
        }
        internal async Task<string> ExecuteAsync()
        {

            return await Task.Run(() => {
                return Execute();
            });
        }
        string Execute()
        {
            string bodyString = null;
            using (var realm = new DefaultRealmFactory().GetInstance())
            {
                var target = realm.Find<MessageObject>(MessageId);
                if (target != null)
                {
                    // When the URL is null, or GetString returns null for it, the code falls back
                    // to BodyData. The result is null only when the message is missing or both
                    // sources yield null.
                    var url = target.BodyDataUrl;
                    if (url != null)
                    {
                        bodyString = LocalStorageUtility.GetString(url);
                    }
                    if (bodyString == null)
                    {
                        bodyString = target.BodyData;
                    }
                }
            }
            return bodyString;
        }
    }

    /// <summary>
    /// Returns a message's HTML inner text, preferring the stored HtmlInnerText and otherwise
    /// computing it with GetHtmlInnterText.
    /// </summary>
    internal class GetHtmlInnerTextByMessageIdTask
    {
        long MessageId { get; }
        internal GetHtmlInnerTextByMessageIdTask(long msgId)
        {
            MessageId = msgId;
        }
        internal async Task<string> ExecuteAsync()
        {
            return await Task.Run(() => {
                return Execute();
            });
        }
        string Execute()
        {
            string result = null;
            using (var realm = new DefaultRealmFactory().GetInstance())
            {
                var target = realm.Find<MessageObject>(MessageId);
                if (target != null)
                {
                    // Returning from inside the using block still disposes the Realm. No write
                    // transaction is open, so a computed value is only returned and not saved.
                    if (target.HtmlInnerText != null) {
                        return target.HtmlInnerText;
                    }

                    result = target.GetHtmlInnterText();
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Reads a message's original body bytes from local storage, returning null when the message or
    /// its BodyOriginalDataUrl is missing.
    /// </summary>
    internal class GetMessageBodyOriginalDataByMessageIdTask
    {
        long MessageId { get; }
        internal GetMessageBodyOriginalDataByMessageIdTask(long msgId)
        {
            MessageId =  msgId;
        }
        internal async Task<byte[]> ExecuteAsync()
        {

            return await Task.Run(() => {
                return Execute();
            });
        }
        byte[] Execute()
        {
            byte[] result = null;
            using (var realm = new DefaultRealmFactory().GetInstance())
            {
                var target = realm.Find<MessageObject>(MessageId);
                if (target?.BodyOriginalDataUrl != null)
                {
                    result = LocalStorageUtility.GetBytes(target.BodyOriginalDataUrl);
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Emits the newest messages of a filter, optionally skipping given message ids, with each
    /// converted using the load options.
    /// </summary>
    internal class GetMessageListByFilterIdTask
    {
        long _filterId { get; }
        int _num { get; }
        HashSet<long> _messageIdFilter { get; }
        long _olderTo { get; }
        MessageLoadOptionData _option { get; }
        /// <summary>
        /// The exclusion set is kept by reference, not copied, and null means nothing is excluded.
        /// With the default olderTo of 0, any date not below 0 passes the date check.
        /// </summary>
        internal GetMessageListByFilterIdTask(long filterId, int num, HashSet<long> messageIdFilter = null, MessageLoadOptionData option = null, long olderTo = 0)
        {
            _filterId = filterId;
            _num = num;
            _messageIdFilter = messageIdFilter;
            _olderTo = olderTo;
            _option = option;
        }
        internal IObservable<MessageData> ExecuteRx()
        {
            // Unlike most tasks here, Execute is not moved to the thread pool and runs on the
            // thread that subscribes.
            return Observable.Defer(() => {
                return Execute();
            });
        }
        IObservable<MessageData> Execute()
        {
            using (var realm = new DefaultRealmFactory().GetInstance())
            {
                var target = realm.Find<FilterObject>(_filterId);
                if (target == null)
                {
                    return new List<MessageData>().ToObservable();
                }
                // Dates from _olderTo upward are kept, sorted newest first, and cut to _num. The
                // exclusion is applied after Take, so fewer than _num may be emitted: with _num 20
                // and 3 of those 20 excluded, 17 come out.
                var list = target.Messages
                    .Where(arg => {
                        return _olderTo <= arg.Date;
                    })
                    .OrderByDescending(arg => {
                        return arg.Date;
                    }).Take(_num)
                    .ToList();

                // With a null set the comparison sees null, which is not true, so every message is
                // kept. A message is dropped only when the set contains its id.
                var result = list.Where(
                        arg => _messageIdFilter?.Contains(arg.MessageId) != true
                    ).Select(
                        arg => arg.ToMessageData(_option)
                    );

                // ToList converts every message while the Realm is open, so the observable runs
                // over plain data after the Realm is disposed.
                return result.ToList().ToObservable();
            }
        }
    }

    /// <summary>
    /// Sets the Uid of each message whose id is a dictionary key to the paired value, in one
    /// transaction.
    /// </summary>
    internal class UpdateUidWithMessageIdTask
    {
        Dictionary<long, long> _dic { get; }
        internal UpdateUidWithMessageIdTask(Dictionary<long, long> dic)
        {
            // A copy of the dictionary is taken, so later caller changes do not alter which
            // messages are updated.
            _dic = new Dictionary<long, long>(dic);
        }
        internal Task<bool> ExecuteAsync()
        {
            return Task.Run(() => {
                return Execute();
            });
        }
        bool Execute()
        {
            using (var realm = new DefaultRealmFactory().GetInstance())
            {
                using (var transaction = realm.BeginWrite())
                {
                    foreach (var kv in _dic)
                    {
                        var messageObject = realm.Find<MessageObject>(kv.Key);
                        if (messageObject != null)
                        {
                            messageObject.Uid = kv.Value;
                        }
                    }
                    transaction.Commit();
                }
            }
            // The result is true whenever Commit does not throw, even if no key matched a stored
            // message.
            return true;
        }
    }

    /// <summary>
    /// Returns data for every message that owns the attachment stored under the given URL.
    /// </summary>
    internal class GetMessagesByAttachmentUrlTask
    {
        string _attachmentUrl { get; }

        internal GetMessagesByAttachmentUrlTask(string attachmentUrl)
        {
            _attachmentUrl = attachmentUrl;
        }
        internal Task<IList<MessageData>> ExecuteAsync()
        {
            return Task.Run(() => {
                return Execute();
            });
        }

        IList<MessageData> Execute()
        {
            var result = new List<MessageData>();
            if(string.IsNullOrEmpty(_attachmentUrl))
            {
                // Invalid Input
                return result;
            }
            using (var realm = new DefaultRealmFactory().GetInstance())
            {
                var targetAttachment = realm.Find<AttachmentObject>(_attachmentUrl);
                // A missing attachment or null Owners yields an empty list, the same result as an
                // empty URL.
                if (targetAttachment?.Owners != null)
                {
                    foreach (var messageObject in targetAttachment.Owners)
                    {
                        result.Add(messageObject.ToMessageData());
                    }
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Writes the outcome of sending to each listed message and reruns filters on them, returning
    /// the updated messages.
    /// </summary>
    internal class UpdateMessagesForSentResultTask
    {
        IList<SentResultContainer> SentResultContainers { get; }
        IEnumerable<string> _registerdAddresses { get; }
        IEnumerable<string> _fromAddresses { get; }
        IEnumerable<long> _searchTargetFolderIds { get; }

        internal UpdateMessagesForSentResultTask(IList<SentResultContainer> sentResultContainers, FilterConditionContainer filterConditionContainer)
        {
            SentResultContainers = new List<SentResultContainer>(sentResultContainers);
            _searchTargetFolderIds = new List<long>(filterConditionContainer.SearchTargetFolderIds);
            _registerdAddresses = new List<string>(filterConditionContainer.RegisterdAddresses);
            _fromAddresses = new List<string>(filterConditionContainer.FromAddresses);
        }
        internal Task<IList<MessageData>> ExecuteAsync()
        {
            return Task.Run(() => {
                return UpdateSentError();
            });
        }
        IList<MessageData> UpdateSentError()
        {
            var messageUpdated = new List<MessageData>();
            using (var realm = new DefaultRealmFactory().GetInstance())
            {
                using (var transaction = realm.BeginWrite())
                {
                    foreach (var sent in SentResultContainers)
                    {

                        var messageObject = realm.Find<MessageObject>(sent.MessageId);
                        if (messageObject != null)
                        {
                            // Each of the three fields is written only when its nullable source
                            // has a value, so a container with only SentErrorCode set leaves
                            // MessageKind and Date unchanged.
                            if (true == sent.MessageKind.HasValue)
                            {
                                messageObject.MessageKind = sent.MessageKind.Value;
                            }
                            if (true == sent.SentErrorCode.HasValue)
                            {
                                messageObject.SentErrorCode = sent.SentErrorCode.Value;
                            }
                            if (true == sent.Date.HasValue)
                            {
                                messageObject.Date = sent.Date.Value;
                            }
                            // The snapshot is taken before ApplyFilterTask, so filter effects are
                            // not reflected in the returned data.
                            var messageData = messageObject.ToMessageData();
                            messageUpdated.Add(messageData);
                        }
                    }
                    // The filter pass gets every container's id, including ids with no stored
                    // message and any duplicates.
                    var applyFilterTask = new ApplyFilterTask(_searchTargetFolderIds, SentResultContainers.Select(arg => arg.MessageId), _registerdAddresses, _fromAddresses);
                    applyFilterTask.Execute(realm);
                    transaction.Commit();
                }
            }
            return messageUpdated;
        }
    }

    /// <summary>
    /// Marks one message as removed by setting IsRemoved, without deleting its row or files.
    /// </summary>
    internal class UpdateMessageRemovedTask
    {
        long messageId { get; }
        internal UpdateMessageRemovedTask(long messageId)
        {
            this.messageId = messageId;
        }
        internal Task<bool> ExecuteAsync()
        {
            return Task.Run(() => {
                return Execute();
            });
        }
        bool Execute()
        {
            bool result = false;
            using (var realm = new DefaultRealmFactory().GetInstance())
            {
                using (var transaction = realm.BeginWrite())
                {
                    // When no message matches, the empty transaction is still committed and false
                    // is returned.
                    var messageObject = realm.Find<MessageObject>(messageId);
                    if (messageObject != null)
                    {
                        messageObject.IsRemoved = true;
                        result = true;
                    }
                    transaction.Commit();
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Lists message id and Uid pairs for messages in a folder whose Date lies in an inclusive
    /// range.
    /// </summary>
    internal class GetUidListInFolderTask
    {
        long _folderId { get; }
        long _afterDate { get; }
        long _beforeDate { get; }
        internal GetUidListInFolderTask(long folderId, long afterDate, long beforeDate)
        {
            _folderId = folderId;
            _afterDate = afterDate;
            _beforeDate = beforeDate;
        }
        /// <summary>
        /// The two-argument form uses long.MaxValue as the upper bound, so every message dated at
        /// or after afterDate is included.
        /// </summary>
        internal GetUidListInFolderTask(long folderId, long afterDate)
        : this(folderId, afterDate, long.MaxValue) {}

        internal Task<IEnumerable<UidData>> ExecuteAsync()
        {
            return Task.Run(() => {
                return Execute();
            });
        }
        IEnumerable<UidData> Execute()
        {
            var result = new List<UidData>();

            using (var realm = new DefaultRealmFactory().GetInstance())
            {
                var targetFolder = realm.Find<FolderObject>(_folderId);
                if (targetFolder == null)
                {
                    return result;
                }

                // Both bounds are inclusive: with afterDate 100 and beforeDate 200, messages dated
                // 100 and 200 are both listed. A missing folder yields an empty list.
                targetFolder.Messages.Where(arg => arg.Date >= _afterDate && arg.Date <= _beforeDate).ForEach(obj => {
                    result.Add(new UidData() {MessageId = obj.MessageId, Uid = obj.Uid});
                });
            }
            return result;
        }
    }

    /// <summary>
    /// Counts every MessageObject stored in the default Realm.
    /// </summary>
    internal class GetAllMessageCountTask {
        internal GetAllMessageCountTask()
        {

        }

        internal Task<int> ExecuteAsync()
        {
            return Task.Run(() => {
                return Execute();
            });
        }
        int Execute()
        {
            using (var realm = new DefaultRealmFactory().GetInstance())
            {
                var query = realm.All<MessageObject>();
                // A null query is counted as 0.
                return query?.Count() ?? 0;
            }
        }
    }

    /// <summary>
    /// Appends received body data to a message, refreshes its search text, preview and size, marks
    /// the body as received, and reruns filters.
    /// </summary>
    internal class AppendMailBodyTask
    {
        IHtmlUtilityProxy _htmlUtilProxy;
        IEnumerable<long> _searchTargetFolderIds { get; }
        IEnumerable<string> _registerdAddresses { get; }
        IEnumerable<string> _fromAddresses { get; }

        internal AppendMailBodyTask(IHtmlUtilityProxy proxy, FilterConditionContainer filterConditionContainer)
        {
            _htmlUtilProxy = proxy;
            _searchTargetFolderIds = new List<long>(filterConditionContainer.SearchTargetFolderIds);
            _registerdAddresses = new List<string>(filterConditionContainer.RegisterdAddresses);
            _fromAddresses = new List<string>(filterConditionContainer.FromAddresses);
        }

        /// <summary>
        /// Null or empty URLs are skipped, so the cleanup loops never see them.
        /// </summary>
        void AddUrl(IList<string> list, string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                list.Add(url);
            }
        }
        /// <summary>
        /// Runs on the caller's thread. storagePathAdd holds the previous body file, which is
        /// deleted after a successful Commit, and storagePathRemove holds the new one, which is
        /// deleted when Commit fails.
        /// </summary>
        internal bool Execute(long msgId, byte[] body, bool brokenTail)
        {
            using (var realm = new DefaultRealmFactory().GetInstance())
            {

                using (var transaction = realm.BeginWrite())
                {
                    var msg = realm.Find<MessageObject>(msgId);
                    if (msg != null)
                    {
                        var storagePathAdd = new List<string>();
                        var storagePathRemove = new List<string>();

		                string searchText;

                        // When body is null, the append and search text steps are skipped, but the
                        // preview, size, flags and filter pass still run.
                        if (body != null)
                        {
                            AddUrl(storagePathAdd, msg.BodyDataUrl);

                            // The bytes are decoded as UTF-8 and handed to AppendBodyData, whose
                            // returned URL replaces the message's BodyDataUrl.
                            msg.BodyDataUrl = LocalStorageUtility.AppendBodyData(msg, Encoding.UTF8.GetString(body, 0, body.Length));
                            AddUrl(storagePathRemove, msg.BodyDataUrl);

                            // HTML bodies are stripped and converted to plain text through the
                            // proxy before indexing, while other content types are indexed as the
                            // raw stored string.
                            if(msg.ContentType == (int)MessageData.ContentTypes.Html){
                                var strippedHtmlBody = MessageBodyUtility.StripHtmlBody(LocalStorageUtility.GetString(msg.BodyDataUrl));

                                searchText = _htmlUtilProxy.ConvertHtmlToPlainText(strippedHtmlBody);
                            } else {
                                searchText = LocalStorageUtility.GetString(msg.BodyDataUrl);
                            }

                            // This Write on the per-table search Realm commits at once, apart from
                            // the outer transaction, and either creates the row or overwrites its
                            // text and content type.
                            using (var realmSearchText = new SearchTextRealmFactory(msg.SearchTable.SearchTableId).GetInstance())
                            {
                                realmSearchText.Write(() => {
                                    var searchTextTarget = realmSearchText.Find<SearchTextObject>(msg.MessageId);
                                    if (searchTextTarget == null)
                                    {
                                        realmSearchText.Add(new SearchTextObject {MessageId = msg.MessageId, SearchText = searchText, ContentType = msg.ContentType});
                                    } else {
                                        searchTextTarget.SearchText = searchText;
                                        searchTextTarget.ContentType = msg.ContentType;
                                    }
                                });
                            }
                            // The size is counted in UTF-8 bytes, not characters: "héllo" counts
                            // 6, and null counts 0.
                            msg.SearchTextSize = searchText != null ? Encoding.UTF8.GetByteCount(searchText) : 0;
                        }

                        msg.SetBodyPreview();
                        msg.BodySize = (int)LocalStorageUtility.GetBodySize(msg);

                        msg.IsBodyBrokenTail = brokenTail;

                        msg.IsBodyReceived = true;

                        // The filter pass runs inside the same transaction, so its changes are
                        // committed together with the body update.
                        var applyFilterTask = new ApplyFilterTask(_searchTargetFolderIds, new long[] { msg.MessageId }, _registerdAddresses, _fromAddresses);
                        applyFilterTask.Execute(realm);

                        try
                        {
                            // The old file is deleted only after Commit. On failure the new file
                            // is deleted and false is returned.
                            transaction.Commit();
                            foreach (var path in storagePathAdd)
                            {
                                LocalStorageUtility.DeleteFile(path);
                            }
                        }
                        catch (Exception)
                        {
                            foreach (var path in storagePathRemove)
                            {
                                LocalStorageUtility.DeleteFile(path);
                            }
                            return false;
                        }
                        return true;
                    }
                    // Here false means no message has this id; nothing is written in that case.
                    return false;
                }
            }
        }
    }

    /// <summary>
    /// Reads LatestReceivedUid from the first ServerInfoObject row, or -1 when no row exists.
    /// </summary>
    internal class GetLatestUidTask
    {
        internal long Execute()
        {
            using (var realm = new DefaultRealmFactory().GetInstance())
            {
                var serverInfo = realm.All<ServerInfoObject>().FirstOrDefault();
                if (serverInfo != null)
                {
                    return serverInfo.LatestReceivedUid;
                }
            }
            return -1;
        }
    }

    /// <summary>
    /// Raises the stored latest received UID, or resets it to -1 for a negative input. The result
    /// is true only when something was committed.
    /// </summary>
    internal class SetLatestUidTask
    {
        readonly long _uid;

        internal SetLatestUidTask(long uid)
        {
            _uid = uid;
        }
        internal bool Execute()
        {
            using (var realm = new DefaultRealmFactory().GetInstance())
            {
                using (var transaction = realm.BeginWrite())
                {
                    // A missing row is created here with every UID field at -1, so a first call
                    // with a UID of 0 or more always succeeds because -1 is below it.
                    var serverInfo = realm.All<ServerInfoObject>().FirstOrDefault();
                    if (serverInfo == null)
                    {
                        serverInfo = new ServerInfoObject();
                        serverInfo.FetchingUid = -1;
                        serverInfo.UnFetchedUid = -1;
                        serverInfo.LatestReceivedUid = -1;
                        serverInfo.IsRestMsgOnServer = false;
                        realm.Add(serverInfo);
                    }

                    // Any negative input is stored as -1 rather than the given value.
                    if (_uid < 0) {
                        serverInfo.LatestReceivedUid = -1;
                        transaction.Commit();
                        return true;
                    } else if (serverInfo.LatestReceivedUid < _uid)
                    {
                        serverInfo.LatestReceivedUid = _uid;
                        transaction.Commit();
                        return true;
                    } else {
                        // Returning without Commit discards the transaction, including a row
                        // created earlier in this call.
                        return false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads UnFetchedUid from the first ServerInfoObject row, or -1 when no row exists.
    /// </summary>
    internal class GetUnfetchedUidTask {
        internal long Execute()
        {
            using (var realm = new DefaultRealmFactory().GetInstance())
            {
                var serverInfo = realm.All<ServerInfoObject>().FirstOrDefault();
                if (serverInfo != null)
                {
                    return serverInfo.UnFetchedUid;
                }
            }
            return -1;
        }
    }

    /// <summary>
    /// Reads FetchingUid from the first ServerInfoObject row, or -1 when no row exists.
    /// </summary>
    internal class GetFetchingUidTask {
        internal long Execute()
        {
            using (var realm = new DefaultRealmFactory().GetInstance())
            {
                var serverInfo = realm.All<ServerInfoObject>().FirstOrDefault();
                if (serverInfo != null)
                {
                    return serverInfo.FetchingUid;
                }
            }
            return -1;
        }
    }

    /// <summary>
    /// Records the UID now being fetched and clears UnFetchedUid when it names the same UID.
    /// </summary>
    internal class RegisterFetchingUidTask
    {
        long Uid { get; }
        internal RegisterFetchingUidTask(long uid)
        {
            Uid = uid;
        }

        internal bool Execute()
        {
            using (var realm = new DefaultRealmFactory().GetInstance())
            {
                using (var transaction = realm.BeginWrite())
                {
                    var serverInfo = realm.All<ServerInfoObject>().FirstOrDefault();
                    if (serverInfo == null)
                    {
                        serverInfo = new ServerInfoObject();
                        serverInfo.FetchingUid = -1;
                        serverInfo.UnFetchedUid = -1;
                        serverInfo.LatestReceivedUid = -1;
                        serverInfo.IsRestMsgOnServer = false;
                        realm.Add(serverInfo);
                    }

                    // FetchingUid is overwritten unconditionally. UnFetchedUid becomes -1 only on
                    // an exact match, so with UnFetchedUid 7, registering 7 clears it and
                    // registering 8 leaves it.
                    serverInfo.FetchingUid = Uid;
                    if (serverInfo.UnFetchedUid == Uid)
                    {
                        serverInfo.UnFetchedUid = -1;
                    }

                    transaction.Commit();
                }
            }
            // The result is true whenever Commit does not throw.
            return true;
        }
    }
}

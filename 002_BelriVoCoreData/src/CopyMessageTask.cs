/*
 * Makes copies of stored messages in a destination folder, in chunks of 30, each chunk inside one
 * realm write. For every source message it builds a new record with a new message id, new
 * attachment ids with copied attachment files, the destination account, and a search-text entry in
 * whichever search table GetSearchTable picks. After each chunk, ApplyFilterTask runs on the new
 * ids in the same write. Execute opens the realm, resolves the destination once and hands each
 * chunk to CopyMessagesPart. The results are gathered into one list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using BelriVo.Core.Data.Models;
using BelriVo.Core.Data.Models.Data;
using Realms;

namespace BelriVo.Core.Data
{
    internal class CopyMessageTask
    {
        /// <summary>
        /// Number of messages copied per write transaction. Cancellation is checked only between
        /// chunks, so a cancel request lets the current chunk finish and commit.
        /// </summary>
        private const int CopyMessageUnit = 30;

        private long _dstFolderId;
        private IList<long> _messageIds;
        private IEnumerable<long> _searchTargetFolderIds;
        private IEnumerable<string> _registerdAddresses;
        private IEnumerable<string> _fromAddresses;
        private readonly CancellationToken _token;

        /// <summary>
        /// インスタンスを初期化する
        /// </summary>
        /// <param name="messageIds">コピーするメッセージのリスト</param>
        /// <param name="dstFolderId">コピー先のフォルダID</param>
        /// <param name="filterConditionContainer">フィルター操作に必要な要素詰め合わせたコンテナクラス</param>
        /// <param name="token">中止するキャンセラブルトークン</param>
        internal CopyMessageTask(
            IList<long> messageIds,
            long dstFolderId,
            FilterConditionContainer filterConditionContainer,
            CancellationToken token = default)
        {
            // The ids and the filter inputs are copied into new lists, so later changes to the
            // caller's collections do not affect the copy.
            _messageIds = new List<long>(messageIds);
            _dstFolderId = dstFolderId;
            _searchTargetFolderIds = new List<long>(filterConditionContainer.SearchTargetFolderIds);
            _registerdAddresses = new List<string>(filterConditionContainer.RegisterdAddresses);
            _fromAddresses = new List<string>(filterConditionContainer.FromAddresses);
            _token = token;
        }

        internal Task<IList<MessageData>> ExecuteAsync() =>
            Task.Run(() =>
            {
                return Execute();
            });

        private IList<MessageData> Execute()
        {
            var list = new List<MessageData>();

            using (var realm = new DefaultRealmFactory().GetInstance())
            {
                var dstFolderObj = realm.Find<FolderObject>(_dstFolderId);
                // If the destination folder does not exist, nothing is copied and an empty list is
                // returned.
                if (dstFolderObj == null)
                {
                    return list;
                }

                // With 65 ids, the chunks are 30, 30 and 5, each committed on its own, so chunks
                // already written stay in the database if a later one is cancelled or fails.
                foreach (var messageIds in _messageIds.Buffer(CopyMessageUnit))
                {
                    // On cancellation the copies from earlier chunks are returned as a partial
                    // result.
                    if (_token.IsCancellationRequested)
                    {
                        return list;
                    }

                    var buffer = CopyMessagesPart(messageIds, realm, dstFolderObj);
                    list.AddRange(buffer);
                }
            }

            return list;
        }

        private IList<MessageData> CopyMessagesPart(
            IList<long> messageIds,
            RealmWrapper realm,
            FolderObject dstFolderObj)
        {
            var result = new List<MessageData>();

            // The copies of one chunk and their filter pass share a single realm.Write, so they
            // are committed together.
            realm.Write(() =>
            {
                // cachedRealm holds the search-text realm of the last table used. No table id
                // matches -1, so the first copy always opens one.
                RealmWrapper cachedRealm = null;
                int cachedSearchTableRealmNumber = -1;
                var cal = new CalculateSearchTableSizeImp();

                try
                {
                    foreach (var messageId in messageIds)
                    {
                        var src = realm.Find<MessageObject>(messageId);
                        // Ids that no longer resolve are skipped, so the result can be shorter
                        // than the chunk.
                        if (src == null)
                        {
                            continue;
                        }

                        var copiedMsg = src.ToMessageData();
                        // attachment part
                        foreach (var attachment in copiedMsg.Attachment)
                        {
                            // Each attachment gets a fresh id, so the copy never shares one with
                            // the source. Only attachments marked received have a file, and that
                            // file is copied synchronously from the old id to the new one.
                            var orig = attachment.Url;
                            attachment.Url = DatabaseManager.GenerateAttachmentId();
                            if (attachment.IsReceived)
                            {
                                LocalStorage.CopyFileAsync(orig, attachment.Url).Wait();
                            }
                        }

                        // Uid -1 marks the copy as not yet on the server; the unreceived-message
                        // queries in this document leave it out through their Uid > 0 condition.
                        copiedMsg.MessageId = DatabaseManager.GetNextMessageId(realm, 1).First();
                        copiedMsg.FolderId = _dstFolderId;
                        copiedMsg.AccountId = dstFolderObj.AccountId;
                        copiedMsg.Uid = -1;

                        var searchText = src.ContentType == 1
                            ? src.HtmlInnerText
                            : src.BodyData; // DBからMessageObjectを取ってMessageDataに戻すと情報が変わってしまいコピー時に復元できないからここで

                        // When the body fields hold no text, it is read back from the source's own
                        // search table, keyed by the source message id. A missing record leaves it
                        // null.
                        if (searchText == null && src.SearchTable != null)
                        {
                            using (var searchTextRealm = new SearchTextRealmFactory(src.SearchTable.SearchTableId).GetInstance())
                            {
                                var searchTextObject = searchTextRealm.Find<SearchTextObject>(src.MessageId);
                                searchText = searchTextObject?.SearchText;
                            }
                        }

                        // A null inline body falls back to the string stored at BodyDataUrl. The
                        // raw original bytes are always loaded from BodyOriginalDataUrl.
                        copiedMsg.BodyData = src.BodyData ?? LocalStorageUtility.GetString(src.BodyDataUrl);
                        copiedMsg.BodyOriginalData = LocalStorageUtility.GetBytes(src.BodyOriginalDataUrl);
                        copiedMsg.HtmlInnerText = searchText;

                        var obj = new MessageObject(copiedMsg, dstFolderObj);
                        // cal accumulates the text sizes placed during this chunk, so each
                        // GetSearchTable call also counts copies made earlier in the loop.
                        obj.SearchTable =
                            DatabaseManager.GetSearchTable(realm, cal); // tableが足りなかったら足される
                        obj.SearchTextSize = src.SearchTextSize;
                        cal.IncreaseSearchTextSize(obj);

                        // The search-text realm is reopened only when the table changes. For
                        // example, copies landing in tables 2, 2 and 3 open realm 2 once and then
                        // swap to realm 3.
                        if (cachedSearchTableRealmNumber != obj.SearchTable.SearchTableId)
                        {
                            cachedSearchTableRealmNumber = obj.SearchTable.SearchTableId;
                            cachedRealm?.Dispose();
                            cachedRealm =
                                new SearchTextRealmFactory(cachedSearchTableRealmNumber).GetInstance();
                        }

                        // The stored text follows the same rule as above: HtmlInnerText for
                        // content type 1, the body otherwise.
                        MessageObject.SetSearchText(cachedRealm, obj.MessageId,
                            obj.ContentType == 1
                                ? copiedMsg.HtmlInnerText
                                : copiedMsg.BodyData,
                            copiedMsg.ContentType);

                        // The returned data is captured before the filter pass below runs.
                        result.Add(obj.ToMessageData());
                    }

                    // message filter part
                    var applyFilterTask = new ApplyFilterTask(
                        _searchTargetFolderIds,
                        result.Select(arg => arg.MessageId),
                        _registerdAddresses,
                        _fromAddresses);
                    // The filter pass receives the new ids of every copy in this chunk, together
                    // with the filter settings captured at construction.
                    applyFilterTask.Execute(realm);
                }
                finally
                {
                    // The last search-text realm is released even when a copy throws.
                    cachedRealm?.Dispose();
                }

            });

            return result;
        }
    }
}

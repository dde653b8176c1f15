/*
 * Moves messages between folders in write transactions of up to 100, re-linking each message from
 * its first owning folder to the destination. Along the way it updates filter membership, trash
 * time, UID and account. Execute resolves the destination once and derives the per-run flags.
 * ExecuteOneTransaction applies them to each chunk, runs ApplyFilterTask where needed, calls the
 * optional custom operation with the before and after data, and commits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Realms;
using System.Reactive.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Data.Models;
using BelriVo.Core.Data.Models.Data;
using BelriVo.Core.Data.Models.SyncOperation;
using BelriVo.Core.Utility;

namespace BelriVo.Core.Data
{
    internal class MoveMessageTask
    {
        private readonly long _dstFolderId;
        private readonly IList<long> _messageIds;
        private readonly bool _clearUid;
        private readonly IEnumerable<long> _searchTargetFolderIds;
        private readonly IEnumerable<string> _registeredAddresses;
        private readonly IEnumerable<string> _fromAddresses;
        private readonly ICustomMoveOperation _operation;

        /// <summary>
        /// Number of messages per transaction. Each chunk commits separately, so earlier chunks
        /// stay moved if a later one throws.
        /// </summary>
        private const int MaxMoveUnit = 100;

        /// <summary>
        /// インスタンスを初期化する
        /// </summary>
        /// <param name="messageIds">移動するメッセージのリスト</param>
        /// <param name="dstFolderId">移動先のフォルダID</param>
        /// <param name="clearUid">移動先のUIDを初期値クリアするか</param>
        /// <param name="filterConditionContainer">フィルター操作に必要な要素詰め合わせたコンテナクラス</param>
        internal MoveMessageTask(
            IList<long> messageIds,
            long dstFolderId,
            bool clearUid,
            FilterConditionContainer filterConditionContainer,
            ICustomMoveOperation operation = null)
        {
            // The inputs are copied into new lists, so later changes by the caller do not alter
            // this task.
            _messageIds = new List<long>(messageIds);
            _dstFolderId = dstFolderId;
            _clearUid = clearUid;
            _searchTargetFolderIds = new List<long>(filterConditionContainer.SearchTargetFolderIds);
            _registeredAddresses = new List<string>(filterConditionContainer.RegisterdAddresses);
            _fromAddresses = new List<string>(filterConditionContainer.FromAddresses);
            _operation = operation;
        }

        internal Task<IList<MessageData>> ExecuteAsync() =>
            Task.Run(() =>
            {
                return Execute();
            });

        private IList<MessageData> Execute()
        {
            using (var realm = new DefaultRealmFactory().GetInstance())
            {
                var list = new List<MessageData>();

                var dstFolderObj = realm.Find<FolderObject>(_dstFolderId);
                if (dstFolderObj == null)
                {
                    return list;
                }

                // Messages leave every filter when the destination folder is not among the filter
                // search targets.
                bool removeFilter = !_searchTargetFolderIds.Contains(_dstFolderId);
                int accountId = dstFolderObj.AccountId;
                // A trash destination makes each moved message record the time of the move.
                var moveToTrash =
                    dstFolderObj.FolderType ==
                    FolderTypeToMoveMessageTask.Trash.ToInt();

                foreach (var messageIds in _messageIds.Buffer(MaxMoveUnit))
                {
                    var buffer =
                        ExecuteOneTransaction(realm, messageIds, dstFolderObj, removeFilter, accountId, moveToTrash);
                    list.AddRange(buffer);
                }

                return list;
            }
        }

        private IList<MessageData> ExecuteOneTransaction(
            RealmWrapper realm,
            IList<long> messageIds,
            FolderObject dstFolderObj,
            bool removeFilter,
            int accountId,
            bool moveToTrash)
        {
            // A transaction disposed without Commit is rolled back, so an exception leaves the
            // current chunk unchanged.
            using (var transaction = realm.BeginWrite())
            {
                var result = new List<MessageData>();
                var moveMessageDataList = new List<MessageData>(); // moveMessageの引数用
                var executeFilterList = new List<long>();

                foreach (var messageId in messageIds)
                {
                    // Ids without a message are skipped, so the result can be shorter than the
                    // chunk.
                    var messageObj = realm.Find<MessageObject>(messageId);
                    if (messageObj == null)
                    {
                        continue;
                    }

                    // 旧メッセージ情報を保持
                    moveMessageDataList.Add(messageObj.ToMessageData());

                    // ゴミ箱に移動するメッセージには移動日時を設定
                    if (moveToTrash)
                    {
                        // Local time is converted to Unix milliseconds before it is stored.
                        var now = DateTime.Now;
                        var nowMilliseconds =
                            DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(now);
                        messageObj.MoveToTrashDateTime = nowMilliseconds;
                    }

                    // アクセス可能なフォルダの時
                    if (removeFilter)
                    {
                        // フィルター解除
                        var tempFilter = messageObj.FilterOwners.ToList();
                        // The owner list is copied first because removing the message from a
                        // filter changes FilterOwners while it is being iterated.
                        foreach (var filterObj in tempFilter)
                        {
                            filterObj.Messages.Remove(messageObj);
                        }
                    }

                    {
                        // メッセージの現所属フォルダを取得
                        var currentFolderObj = messageObj.Owners.FirstOrDefault();

                        // Only the first owning folder is treated as the source. When it is
                        // outside the filter search targets, the message is queued for the filter
                        // pass, because it can now match filters it was never checked against. A
                        // message with no owner is neither queued nor removed.
                        if (currentFolderObj != null
                            && !_searchTargetFolderIds.Contains(currentFolderObj.FolderId))
                        {
                            // 移動元から、フィルターが検索対象外のとき
                            // 移動先で検索対象となるのでDistributionを適用する
                            executeFilterList.Add(messageId);
                        }

                        currentFolderObj?.Messages.Remove(
                            messageObj); // Realmでは移動自体やってないので、移動元のフォルダからメッセージを削除
                    }
                    dstFolderObj.Messages.Add(messageObj); // 移動先フォルダに移動

                    // UIDを初期化フラグがTrue時
                    if (_clearUid)
                    {
                        // Uid -1 marks the message as having no server UID in its new folder.
                        messageObj.Uid = -1;
                    }

                    // The message takes the destination folder's account, so a move across
                    // accounts re-homes it.
                    if (accountId != messageObj.AccountId)
                    {
                        messageObj.AccountId = accountId;
                    }

                    var messageData = messageObj.ToMessageData();
                    result.Add(messageData);
                }

                // The filter pass runs in the same transaction, so filter membership commits
                // together with the move.
                if (executeFilterList.Any())
                {
                    // フィルターに登録させる処理を適用
                    var applyFilterTask = new ApplyFilterTask(
                        _searchTargetFolderIds,
                        executeFilterList,
                        _registeredAddresses,
                        _fromAddresses);
                    applyFilterTask.Execute(realm);
                }

                // The custom operation sees the old and new data in the same order, skipped ids
                // left out of both. It runs before Commit, so an exception there rolls back the
                // chunk.
                _operation?.MoveMessage(realm, accountId, moveMessageDataList, result, dstFolderObj.ToFolderData());

                transaction.Commit();

                return result;
            }
        }
    }
}

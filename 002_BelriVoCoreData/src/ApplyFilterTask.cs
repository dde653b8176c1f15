/*
 * Re-evaluates every stored filter against a given set of messages and updates each filter's
 * message list to match. The constructor snapshots folder ids, message ids, addresses and an
 * optional set of update reasons. Execute first narrows the messages to those whose first owner
 * folder is a target folder. It then calls ApplyEachFilter for each filter, running its condition
 * over that subset, and reconciles the filter's Messages with the result. When update reasons are
 * given, filters whose condition is unrelated to them are left untouched.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BelriVo.Core.Data.Models;
using BelriVo.Core.Data.Models.Data;

namespace BelriVo.Core.Data
{
    internal class ApplyFilterTask
    {
        private HashSet<long> _folderIds { get; }
        private HashSet<long> _messageIds { get; }
        private IList<string> _registerdAddresses { get; }
        private IList<string> _fromAddresses { get; }
        /// <summary>
        /// Empty means no reason restriction, so ApplyEachFilter then runs every filter.
        /// </summary>
        private HashSet<FilterUpdateReason> _isRelatedFilter { get; }

        public ApplyFilterTask(IEnumerable<long> targetFolderIds, IEnumerable<long> messageIds, IEnumerable<string> registerdAddresses, IEnumerable<string> fromAddresses, HashSet<FilterUpdateReason> isRelatedFilter = null)
        {
            _folderIds = new HashSet<long>(targetFolderIds);
            _messageIds = new HashSet<long>(messageIds);
            _registerdAddresses = new List<string>(registerdAddresses);
            _fromAddresses = new List<string>(fromAddresses);
            _isRelatedFilter = isRelatedFilter ?? new HashSet<FilterUpdateReason>();
        }

        internal void Execute(RealmWrapper realm)
        {
            var targetFilterId = new List<long>();

            // An id is dropped here if it has no stored message, the message has no owner, or its
            // first owner is outside _folderIds, so conditions only see messages in target
            // folders.
            foreach(var id in _messageIds)
            {
                var message = realm.Find<MessageObject>(id);
                var folder = message?.Owners?.FirstOrDefault();
                if (folder != null && _folderIds.Contains(folder.FolderId))
                {
                    targetFilterId.Add(id);
                }
            }
            foreach(var filter in realm.All<FilterObject>())
            {
                try { 
                    var (hasExecuted, resultFilters) = ApplyEachFilter(realm, filter.OperateCondition?.ToOperateConditionData(), targetFilterId);
                    if (!hasExecuted)
                    {
                        continue;
                    }
                    var resultMessageIdsHash = new HashSet<long>(resultFilters.Select(m => m.MessageId));
                    // Removal tests against the full _messageIds, not the narrowed list, so a
                    // given message outside the target folders is taken off every filter that ran;
                    // messages not in _messageIds are never removed. ToArray snapshots the matches
                    // before the list is changed.
                    filter.Messages.Where(m => _messageIds.Contains(m.MessageId) && !resultMessageIdsHash.Contains(m.MessageId))
                               .ToArray()
                               .ForEach(obj => filter.Messages.Remove(obj));
                    // Only results not already in the list are added, so running again adds no
                    // duplicates.
                    var currentMessageIdsHash = new HashSet<long>(filter.Messages.Select(m => m.MessageId));
                    resultFilters.Where(m => !currentMessageIdsHash.Contains(m.MessageId))
                              .ToArray()
                              .ForEach(obj => filter.Messages.Add(obj));
                } catch (Exception e) {
                    // A failing filter is skipped and the loop moves on to the next one, unless
                    // the build defines DEBUG or TESTING.
                    ThrowException(e);
                }
            }
        }

        /// <summary>
        /// The Conditional attributes make the compiler drop every call to this method unless DEBUG
        /// or TESTING is defined, so in other builds exceptions caught in Execute are swallowed.
        /// </summary>
        [Conditional("DEBUG"), Conditional("TESTING")]
        private void ThrowException(Exception e){ throw e;}

        internal (bool, IList<MessageObject>) ApplyEachFilter(RealmWrapper realm, OperateConditionData data, IList<long> messageIds)
        {
            var condition = RealmSearchOperateConditionBuilder.NewOperateCondition(data, _registerdAddresses, _fromAddresses, new SearchResultFilterByMessageId(messageIds), messageIds);
            // When reasons are given, a condition unrelated to them returns false, and Execute
            // leaves that filter as it is.
            if (_isRelatedFilter.Any() && !condition.IsRelatedFilter(_isRelatedFilter))
            {
                return (false, new MessageObject[]{});
            }
            // Casting to long? lets a message with no owner compare as null and fall out of the
            // result instead of throwing.
            return (true, condition.Execute(realm)
                            .Where(arg => _folderIds.Cast<long?>().Contains(arg.Owners.FirstOrDefault()?.FolderId))
                            .ToArray());
        }
    }
}

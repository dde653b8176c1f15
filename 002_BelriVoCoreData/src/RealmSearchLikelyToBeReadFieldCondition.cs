/*
 * Selects messages by their likely-to-be-read value. The value is passed to
 * SearchUtil.SearchLikelyToBeRead as given, including null. The resulting condition runs over
 * messages, limited to the given ids when present, and every message the filter accepts is
 * returned. There is no early return for a missing value, and the results are not deduplicated.
 */
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data
{
    internal class RealmSearchLikelyToBeReadFieldCondition : IRealmSearchFieldCondition
    {
        ISearchResultFilter _filter { get; }
        int? _likelyToBeRead { get; }
        IEnumerable<long> _messageIds { get; }

        public RealmSearchLikelyToBeReadFieldCondition(ISearchResultFilter filter, int? likelyToBeRead)
        {
            _filter = filter;
            _likelyToBeRead = likelyToBeRead;
        }
        public RealmSearchLikelyToBeReadFieldCondition(ISearchResultFilter filter, int? likelyToBeRead, IEnumerable<long> messageIds) : this(filter, likelyToBeRead)
        {
            // ToList copies the ids, so later changes to the caller's sequence do not alter the
            // query.
            _messageIds = messageIds?.ToList();
        }

        public IEnumerable<MessageObject> Execute(RealmWrapper realm)
        {
            var messages = new List<MessageObject>();
            var condition = SearchUtil.SearchLikelyToBeRead(_likelyToBeRead);
            SearchUtil.GetMessageQueryable(realm, _messageIds)
                .Where(condition)
                .ForEach((arg) =>
                {
                    if (_filter.Contains(arg))
                    {
                        messages.Add(arg);
                    }
                });
            return messages;
        }

        public bool IsRelatedFilter(HashSet<FilterUpdateReason> reasons)
        {
            return false;
        }
    }
}

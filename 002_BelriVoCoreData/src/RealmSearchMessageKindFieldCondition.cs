/*
 * Selects messages whose kind matches a given value. SearchUtil.SearchMessageKind builds the
 * condition from the value as given, including null. The condition runs over messages, limited to
 * the supplied ids when present. Each message the filter accepts is returned in query order,
 * without deduplication.
 */
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data
{
    internal class RealmSearchMessageKindFieldCondition : IRealmSearchFieldCondition
    {
        ISearchResultFilter _filter { get; }
        int? _messageKind { get; }
        /// <summary>
        /// Null when the two-argument constructor is used, and the message queryable then receives
        /// null.
        /// </summary>
        IEnumerable<long> _messageIds { get; }

        public RealmSearchMessageKindFieldCondition(ISearchResultFilter filter, int? messageKind)
        {
            _filter = filter;
            _messageKind = messageKind;
        }
        public RealmSearchMessageKindFieldCondition(ISearchResultFilter filter, int? messageKind, IEnumerable<long> messageIds) : this(filter, messageKind)
        {
            _messageIds = messageIds?.ToList();
        }

        public IEnumerable<MessageObject> Execute(RealmWrapper realm)
        {
            var messages = new List<MessageObject>();
            var condition = SearchUtil.SearchMessageKind(_messageKind);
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

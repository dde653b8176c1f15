/*
 * Finds messages whose subject matches a keyword. A null or empty keyword returns an empty list at
 * once. Otherwise the SearchUtil subject condition runs over messages, limited to the given ids
 * when present. Messages the filter accepts are deduplicated with SearchResultComparetor before
 * they are returned.
 */
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data
{
    internal class RealmSearchSubjectFieldCondition : IRealmSearchFieldCondition
    {
        ISearchResultFilter _filter { get; }
        string _keyword { get; }
        IEnumerable<long> _messageIds { get; }

        public RealmSearchSubjectFieldCondition(ISearchResultFilter filter, string stringValue)
        {
            _filter = filter;
            _keyword = stringValue;
        }

        public RealmSearchSubjectFieldCondition(ISearchResultFilter filter, string stringValue, IEnumerable<long> messageIds) : this(filter, stringValue)
        {
            _messageIds = messageIds?.ToList();
        }

        public IEnumerable<MessageObject> Execute(RealmWrapper realm)
        {
            var messages = new List<MessageObject>();
            if (string.IsNullOrEmpty(_keyword))
                return new List<MessageObject>();
            var condition = SearchUtil.SearchSubject(_keyword);
            SearchUtil.GetMessageQueryable(realm, _messageIds)
                .Where(condition)
                .ForEach((arg) =>
                {
                    if (_filter.Contains(arg))
                    {
                        messages.Add(arg);
                    }
                });
            return messages.Distinct(new SearchResultComparetor()).ToList();
        }

        /// <summary>
        /// No filter update reason is treated as affecting subject search results.
        /// </summary>
        public bool IsRelatedFilter(HashSet<FilterUpdateReason> reasons)
        {
            return false;
        }
    }
}

/*
 * Runs a keyword search over several parts of a message in turn: address records, then
 * attachments, then subject together with body text in the main database, then body text kept in
 * separate search-text realms. Every stage appends the messages it accepts to one shared list.
 * When message ids are given, the messages already found are removed from that id list after each
 * stage. Later stages therefore examine only the ids that remain and are skipped once none are
 * left. The static stage methods take all their inputs as parameters, and the collected list is
 * deduplicated at the end.
 */
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Net;
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data
{
    internal class RealmSearchKeywordFieldCondition : IRealmSearchFieldCondition
    {
        ISearchResultFilter _filter { get; }
        string _keyword { get; }
        /// <summary>
        /// Null means no id restriction. Otherwise it is a private list that Execute shrinks as
        /// matches are found, so a second Execute on the same instance starts from the reduced set.
        /// </summary>
        internal IList<long> _messageIds { get; }

        public RealmSearchKeywordFieldCondition(ISearchResultFilter filter, string stringValue)
        {
            _filter = filter;
            _keyword = stringValue;
        }

        public RealmSearchKeywordFieldCondition(ISearchResultFilter filter, string stringValue, IEnumerable<long> messageIds) : this(filter, stringValue)
        {
            _messageIds = messageIds?.ToList();
        }

        public IEnumerable<MessageObject> Execute(RealmWrapper realm)
        {
            if (string.IsNullOrEmpty(_keyword))
                return new List<MessageObject>();
            var result = new List<MessageObject>();
            SearchAddress(realm, _filter, _keyword, result, _messageIds);
            RemoveSearchTargetMessageIds(result);
            // A null list means no restriction, so the stage always runs. An empty list means no
            // requested ids remain, for example because every one has already matched, so the
            // stage is skipped.
            if (_messageIds == null || _messageIds.Any())
            {
                SearchAttachment(realm, _filter, _keyword, result, _messageIds);
                RemoveSearchTargetMessageIds(result);
            }
            // Body text may be stored HTML-encoded, so both the raw and the encoded keyword are
            // tried, e.g. "a&b" is also searched as "a&amp;b".
            var keywordEncode = WebUtility.HtmlEncode(_keyword);
            if (_messageIds == null || _messageIds.Any())
            {
                SearchSubjectAndOldBody(realm, _filter, _keyword, keywordEncode, result, _messageIds);
                RemoveSearchTargetMessageIds(result);
            }
            // With no id list, several stages can find the same message, and CreateResult removes
            // those repeats.
            if (_messageIds == null || _messageIds.Any())
                SearchBody(realm, _filter, _keyword, keywordEncode, result, _messageIds);
            return CreateResult(result);
        }

        /// <summary>
        /// 引数から指定されているmessageIdのうち、指定されたmessageに該当するものを除外する
        /// </summary>
        /// <param name="messages">除外する頁対象のメール</param>
        internal void RemoveSearchTargetMessageIds(IList<MessageObject> messages)
        {
            if (_messageIds == null) return;
            foreach (var message in messages)
                _messageIds.Remove(message.MessageId);
        }

        IEnumerable<MessageObject> CreateResult(IList<MessageObject> messages)
        {
            return messages.Distinct(new SearchResultComparetor()).ToList();
        }

        /// <summary>
        /// For each address or display name that matches the keyword, appends the message owning
        /// that record through the owner collection for its type, provided the filter accepts it.
        /// The four type codes are computed once, outside the per-record lambda.
        /// </summary>
        internal static void SearchAddress(RealmWrapper realm, ISearchResultFilter filter, string keyword, IList<MessageObject> messages, IEnumerable<long> messageIds)
        {
            int fromAddressType = RealmAddressTypeUtil.ToInt(RealmAddressType.FROM);
            int toAddressType = RealmAddressTypeUtil.ToInt(RealmAddressType.TO);
            int ccAddressType = RealmAddressTypeUtil.ToInt(RealmAddressType.CC);
            int bccAddressType = RealmAddressTypeUtil.ToInt(RealmAddressType.BCC);

            var condition = SearchUtil.SearchAddressAndDisplayname(keyword);

            SearchUtil.GetAddressQueryable(realm, messageIds)
                .Where(condition)
                .ForEach(obj =>
                {
                    if (obj.AddressType == fromAddressType)
                    {
                        var message = obj.FromOwners.FirstOrDefault();
                        if (message != null && filter.Contains(message))
                        {
                            messages.Add(message);
                        }
                    }
                    else if (obj.AddressType == toAddressType)
                    {
                        var message = obj.ToOwners.FirstOrDefault();
                        if (message != null && filter.Contains(message))
                        {
                            messages.Add(message);
                        }
                    }
                    else if (obj.AddressType == ccAddressType)
                    {
                        var message = obj.CcOwners.FirstOrDefault();
                        if (message != null && filter.Contains(message))
                        {
                            messages.Add(message);
                        }
                    }
                    else if (obj.AddressType == bccAddressType)
                    {
                        var message = obj.BccOwners.FirstOrDefault();
                        if (message != null && filter.Contains(message))
                        {
                            messages.Add(message);
                        }
                    }
                });
        }

        /// <summary>
        /// Appends the first owner message of each attachment that matches the keyword, if the
        /// filter accepts it; attachments without an owner are skipped.
        /// </summary>
        internal static void SearchAttachment(RealmWrapper realm, ISearchResultFilter filter, string keyword, IList<MessageObject> messages, IEnumerable<long> messageIds)
        {
            var attachmentCondition = SearchUtil.SearchAttachment(keyword);

            SearchUtil.GetAttachmentQueryable(realm, messageIds)
                .Where(attachmentCondition)
                .ForEach(obj =>
                {
                    var message = obj.Owners.FirstOrDefault();
                    if (message != null && filter.Contains(message))
                    {
                        messages.Add(message);
                    }
                });
        }

        /// <summary>
        /// A single query over the main realm matches messages whose subject matches the raw
        /// keyword, or whose body in the default database matches either the raw or the encoded
        /// keyword.
        /// </summary>
        internal static void SearchSubjectAndOldBody(RealmWrapper realm, ISearchResultFilter filter, string keyword, string keywordEncode, IList<MessageObject> messages, IEnumerable<long> messageIds)
        {
            var condition = SearchUtil.SearchSubject(keyword);
            condition = SearchUtil.Or(condition, SearchUtil.SearchBodyInDefaultDB(keyword, keywordEncode));

            SearchUtil.GetMessageQueryable(realm, messageIds)
                .Where(condition)
                .ForEach((arg) =>
                {
                    if (filter.Contains(arg))
                    {
                        messages.Add(arg);
                    }
                });
        }

        /// <summary>
        /// Body text lives in separate search-text realms identified by SearchTableId. Matching ids
        /// are collected first, then each is looked up as a MessageObject in the main realm and
        /// filtered; ids with no message there are dropped.
        /// </summary>
        internal static void SearchBody(RealmWrapper realm, ISearchResultFilter filter, string keyword, string keywordEncode, IList<MessageObject> messages, IEnumerable<long> messageIds)
        {
            var searchTextResult = new List<long>();
            var condition = SearchUtil.SearchBody(keyword, keywordEncode);
            // Without an id list, every registered search table is opened and queried with no id
            // limit.
            if (messageIds == null)
            {
                var tables = realm.All<SearchTextTableObject>();
                foreach (var table in tables)
                {
                    // Each external realm is disposed as soon as its query finishes, before the
                    // next table is opened.
                    using (var externalRealm = new SearchTextRealmFactory(table.SearchTableId).GetInstance())
                    {
                        SearchUtil.GetSearchTextQueryable(externalRealm, null).Where(condition)
                            .ForEach(obj =>
                            {
                                searchTextResult.Add(obj.MessageId);
                            });
                    }
                }
            }
            else
            {
                // Requested ids are paired with the table that holds their text. Messages missing
                // from the main realm, or having no SearchTable, are left out.
                var searchTable = new List<(int tableId, long searchMessageId)>();
                foreach (var id in messageIds)
                {
                    var message = realm.Find<MessageObject>(id);
                    if (message?.SearchTable != null)
                    {
                        var tableId = message.SearchTable.SearchTableId;
                        searchTable.Add((tableId, id));
                    }
                }

                // Grouping opens each table only once. For example, ids 5 and 6 in table 2 and id
                // 9 in table 3 give two realm instances, queried with 5 and 6 and with 9.
                foreach (var group in searchTable.GroupBy(arg => arg.tableId))
                {
                    using (var externalRealm = new SearchTextRealmFactory(group.Key).GetInstance())
                    {
                        SearchUtil.GetSearchTextQueryable(externalRealm, group.ToList().Select(q => q.searchMessageId))
                            .Where(condition).ForEach(obj => searchTextResult.Add(obj.MessageId));
                    }
                }
            }

            foreach (var id in searchTextResult)
            {
                var message = realm.Find<MessageObject>(id);
                if (message != null && filter.Contains(message))
                {
                    messages.Add(message);
                }
            }
        }

        public bool IsRelatedFilter(HashSet<FilterUpdateReason> reasons)
        {
            // Only a body-related filter update affects this condition's results.
            return reasons.Contains(FilterUpdateReason.Body);
        }
    }
}

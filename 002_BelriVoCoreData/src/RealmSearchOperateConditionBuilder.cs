using System;
using System.Collections.Generic;
using System.Linq;
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data
{
    /// <summary>
    /// Builds the runnable condition tree of a search or filter from its stored data.
    /// </summary>
    internal static class RealmSearchOperateConditionBuilder
    {
        /// <summary>
        /// Registered addresses serve the IsContactsRegistered condition and from addresses the
        /// FromAddress condition. Given message ids, the conditions look at those messages only.
        /// </summary>
        internal static IRealmSearchOperateCondition NewOperateCondition(OperateConditionData data, IEnumerable<string> registerdAddresses,
            IEnumerable<string> fromAddresses, ISearchResultFilter filter, IEnumerable<long> messageIds = null)
        {
            var condition = new RealmSearchOperateCondition(data?.OperateType);
            if (data == null)
            {
                return condition;
            }
            foreach (var child in data.OperateConditionList)
            {
                condition.OperateConditionList.Add(NewOperateCondition(child, registerdAddresses, fromAddresses, filter, messageIds));
            }
            foreach (var field in data.FieldConditionList)
            {
                condition.FieldConditionList.Add(NewFieldCondition(field, registerdAddresses, fromAddresses, filter, messageIds));
            }
            return condition;
        }

        internal static IRealmSearchFieldCondition NewFieldCondition(FieldConditionData data, IEnumerable<string> registerdAddresses,
            IEnumerable<string> fromAddresses, ISearchResultFilter filter, IEnumerable<long> messageIds)
        {
            switch ((RealmFieldType?)data.FieldType)
            {
                case RealmFieldType.IsFlaged:
                    return new RealmSearchMessageFieldCondition(filter, SearchUtil.SearchFlag(), messageIds, FilterUpdateReason.Flag);
                case RealmFieldType.IsUnread:
                    return new RealmSearchMessageFieldCondition(filter, SearchUtil.SearchUnread(), messageIds, FilterUpdateReason.Read);
                case RealmFieldType.HasAttach:
                    return new RealmSearchHasAttachFieldCondition(filter, messageIds);
                case RealmFieldType.Keyword:
                    return new RealmSearchKeywordFieldCondition(filter, data.stringValue, messageIds);
                case RealmFieldType.IsContactsRegistered:
                    return new RealmSearchMatchFromAddressFieldCondition(filter, registerdAddresses, messageIds);
                case RealmFieldType.FromAddress:
                    return new RealmSearchContainFromAddressFieldCondition(filter, fromAddresses, messageIds);
                case RealmFieldType.Subject:
                    return new RealmSearchSubjectFieldCondition(filter, data.stringValue, messageIds);
                case RealmFieldType.Contact:
                    return new RealmSearchContactFieldCondition(filter, data.stringValue, messageIds);
                case RealmFieldType.MessageKind:
                    return new RealmSearchMessageKindFieldCondition(filter, data.intValue, messageIds);
                case RealmFieldType.LikelyToBeRead:
                    return new RealmSearchLikelyToBeReadFieldCondition(filter, data.intValue, messageIds);
                default:
                    throw new NotSupportedException();
            }
        }
    }

    /// <summary>
    /// One node of the tree: And keeps the messages every child found, Or those any child found.
    /// A null type counts as And; a node without children finds nothing.
    /// </summary>
    internal class RealmSearchOperateCondition : IRealmSearchOperateCondition
    {
        private RealmOperateType _operateType { get; }

        public IList<IRealmSearchOperateCondition> OperateConditionList { get; } = new List<IRealmSearchOperateCondition>();

        public IList<IRealmSearchFieldCondition> FieldConditionList { get; } = new List<IRealmSearchFieldCondition>();

        internal RealmSearchOperateCondition(int? operateType)
        {
            _operateType = (RealmOperateType)(operateType ?? (int)RealmOperateType.And);
        }

        public IEnumerable<MessageObject> Execute(RealmWrapper realm)
        {
            var comparer = new SearchResultComparetor();
            IEnumerable<MessageObject> result = null;
            var results = OperateConditionList.Select(arg => arg.Execute(realm))
                .Concat(FieldConditionList.Select(arg => arg.Execute(realm)));
            foreach (var found in results)
            {
                result = result == null ? found.Distinct(comparer)
                    : _operateType == RealmOperateType.Or ? result.Union(found, comparer) : result.Intersect(found, comparer);
                result = result.ToList();
            }
            return result ?? Enumerable.Empty<MessageObject>();
        }

        public bool IsRelatedFilter(HashSet<FilterUpdateReason> reasons)
        {
            return OperateConditionList.Any(arg => arg.IsRelatedFilter(reasons))
                || FieldConditionList.Any(arg => arg.IsRelatedFilter(reasons));
        }
    }

    /// <summary>
    /// A test on the message's own values (flag, unread); it is related to the given update reason.
    /// </summary>
    internal class RealmSearchMessageFieldCondition : IRealmSearchFieldCondition
    {
        ISearchResultFilter _filter { get; }
        System.Linq.Expressions.Expression<Func<MessageObject, bool>> _condition { get; }
        IEnumerable<long> _messageIds { get; }
        FilterUpdateReason _reason { get; }

        internal RealmSearchMessageFieldCondition(ISearchResultFilter filter, System.Linq.Expressions.Expression<Func<MessageObject, bool>> condition,
            IEnumerable<long> messageIds, FilterUpdateReason reason)
        {
            _filter = filter;
            _condition = condition;
            _messageIds = messageIds?.ToList();
            _reason = reason;
        }

        public IEnumerable<MessageObject> Execute(RealmWrapper realm)
        {
            return SearchUtil.GetMessageQueryable(realm, _messageIds).Where(_condition).ToList().Where(_filter.Contains).ToList();
        }

        public bool IsRelatedFilter(HashSet<FilterUpdateReason> reasons)
        {
            return reasons.Contains(_reason);
        }
    }

    /// <summary>
    /// Messages that have at least one normal (not inline) attachment.
    /// </summary>
    internal class RealmSearchHasAttachFieldCondition : IRealmSearchFieldCondition
    {
        ISearchResultFilter _filter { get; }
        IEnumerable<long> _messageIds { get; }

        internal RealmSearchHasAttachFieldCondition(ISearchResultFilter filter, IEnumerable<long> messageIds)
        {
            _filter = filter;
            _messageIds = messageIds?.ToList();
        }

        public IEnumerable<MessageObject> Execute(RealmWrapper realm)
        {
            return SearchUtil.GetAttachmentQueryable(realm, _messageIds).Where(SearchUtil.SearchHasAttachment()).ToList()
                .SelectMany(arg => arg.Owners.ToList())
                .Where(_filter.Contains)
                .Distinct(new SearchResultComparetor()).ToList();
        }

        public bool IsRelatedFilter(HashSet<FilterUpdateReason> reasons)
        {
            return false;
        }
    }
}

/*
 * Finds messages whose sender or recipient address or display name matches a keyword. SearchUtil
 * turns the keyword into a condition that runs over address records, limited to the given message
 * ids when there are any. Each hit is mapped back to its message through the owner link for its
 * address type. The message is kept only if the filter accepts it, and repeats are removed at the
 * end. IsRelatedFilter treats no filter update reason as relevant.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data
{
    internal class RealmSearchContactFieldCondition : IRealmSearchFieldCondition
    {
        ISearchResultFilter _filter { get; }
        string _keyword { get; }
        /// <summary>
        /// Null when the two-argument constructor is used, and the address queryable then receives
        /// null; otherwise it holds a new list made by ToList.
        /// </summary>
        IEnumerable<long> _messageIds { get; }

        public RealmSearchContactFieldCondition(ISearchResultFilter filter, string stringValue)
        {
            _filter = filter;
            _keyword = stringValue;
        }
        public RealmSearchContactFieldCondition(ISearchResultFilter filter, string stringValue, IEnumerable<long> messageIds) : this(filter, stringValue)
        {
            _messageIds = messageIds?.ToList();
        }

        public IEnumerable<MessageObject> Execute(RealmWrapper realm)
        {
            var messages = new List<MessageObject>();
            // A null or empty keyword returns an empty list before any realm query runs.
            if (string.IsNullOrEmpty(_keyword))
                return new List<MessageObject>();

            var condition = SearchUtil.SearchAddressAndDisplayname(_keyword);
            SearchUtil.GetAddressQueryable(realm, _messageIds)
                .Where(condition)
                .ForEach(obj =>
                {
                    // The address type picks the owner collection that leads back to the message:
                    // a FROM record uses FromOwners, TO uses ToOwners, CC uses CcOwners and BCC
                    // uses BccOwners. Only the first owner is taken, and records of any other type
                    // are ignored.
                    if (obj.AddressType == RealmAddressTypeUtil.ToInt(RealmAddressType.FROM))
                    {
                        var message = obj.FromOwners.FirstOrDefault();
                        if (message != null && _filter.Contains(message))
                        {
                            messages.Add(message);
                        }
                    }
                    else if (obj.AddressType == RealmAddressTypeUtil.ToInt(RealmAddressType.TO))
                    {
                        var message = obj.ToOwners.FirstOrDefault();
                        if (message != null && _filter.Contains(message))
                        {
                            messages.Add(message);
                        }
                    }
                    else if (obj.AddressType == RealmAddressTypeUtil.ToInt(RealmAddressType.CC))
                    {
                        var message = obj.CcOwners.FirstOrDefault();
                        if (message != null && _filter.Contains(message))
                        {
                            messages.Add(message);
                        }
                    }
                    else if (obj.AddressType == RealmAddressTypeUtil.ToInt(RealmAddressType.BCC))
                    {
                        var message = obj.BccOwners.FirstOrDefault();
                        if (message != null && _filter.Contains(message))
                        {
                            messages.Add(message);
                        }
                    }
                });
            // One message can match through several address records, for example when the keyword
            // is found in both its From and Cc entries, so the results are collapsed with
            // SearchResultComparetor.
            return messages.Distinct(new SearchResultComparetor()).ToList();
        }

        public bool IsRelatedFilter(HashSet<FilterUpdateReason> reasons)
        {
            return false;
        }
    }
}

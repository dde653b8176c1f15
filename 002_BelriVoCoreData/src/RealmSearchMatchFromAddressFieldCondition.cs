/*
 * Finds messages whose sender address equals one of the registered addresses, ignoring letter
 * case. FROM address records with a non-empty formatted address are read from the realm, limited
 * to message ids when given. They are compared in memory against a lowercased set. Each hit is
 * mapped to its first FROM owner and kept if the filter accepts it.
 */
using System.Collections.Generic;
using System.Linq;
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data
{
    internal class RealmSearchMatchFromAddressFieldCondition : IRealmSearchFieldCondition
    {
        ISearchResultFilter _filter { get; }
        IList<string> _registeredAddress { get; }
        IEnumerable<long> _messageIds { get; }

        internal RealmSearchMatchFromAddressFieldCondition(ISearchResultFilter filter, IEnumerable<string> registeredAddress)
        {
            _filter = filter;
            _registeredAddress = new List<string>(registeredAddress);
        }

        internal RealmSearchMatchFromAddressFieldCondition(ISearchResultFilter filter, IEnumerable<string> registeredAddress, IEnumerable<long> messageIds) : this(filter, registeredAddress)
        {
            _messageIds = messageIds?.ToList();
        }

        public IEnumerable<MessageObject> Execute(RealmWrapper realm)
        {
            // The whole registered list goes into one pass, without the batching used by the
            // contain-address search.
            return Execute(realm, _registeredAddress);
        }

        internal IEnumerable<MessageObject> Execute(RealmWrapper realm, IList<string> targetAddresses)
        {
            if (!targetAddresses.Any())
            {
                return Enumerable.Empty<MessageObject>();
            }

            var list = new List<MessageObject>();
            // Lowercasing both sides with the invariant culture makes the test exact but
            // case-insensitive. A stored address that differs only in letter case matches, while
            // one that merely contains a registered address does not. Repeated registered
            // addresses collapse into one set entry.
            var set = new HashSet<string>(targetAddresses.Select(v => v.ToLowerInvariant()));
            var fromAddressType = RealmAddressTypeUtil.ToInt(RealmAddressType.FROM);
            // The query itself drops records with an empty formatted address, and the AddressType
            // check keeps only FROM records.
            foreach (var obj in SearchUtil.GetFromAddressQueryable(realm, _messageIds).Where(arg => !string.IsNullOrEmpty(arg.FormattedAddress) && arg.AddressType == fromAddressType))
            {
                var formatted = obj?.FormattedAddress.ToLowerInvariant();
                if (string.IsNullOrEmpty(formatted)) continue;
                if (set.Contains(formatted))
                {
                    var message = obj?.FromOwners.FirstOrDefault();
                    if (message != null && _filter.Contains(message))
                    {
                        list.Add(message);
                    }
                }
            }

            return list;
        }

        public bool IsRelatedFilter(HashSet<FilterUpdateReason> reasons)
        {
            return false;
        }
    }
}

/*
 * Finds messages sent from any of a list of registered addresses. Execute splits the list into
 * batches of SearchUnit addresses. For each batch it builds one condition that ORs a
 * SearchUtil.ContainsAddress FROM test for every address. The condition runs over FROM address
 * records, limited to message ids when given, and each hit's first FROM owner is kept if the
 * filter accepts it.
 */
using System.Collections.Generic;
using System.Linq;
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data
{
    internal class RealmSearchContainFromAddressFieldCondition : IRealmSearchFieldCondition
    {
        /// <summary>
        /// Maximum number of addresses per query. With 2,500 registered addresses, Execute runs
        /// three queries covering 1000, 1000 and 500 addresses.
        /// </summary>
        internal static readonly int SearchUnit = 1000;
        private ISearchResultFilter _filter { get; }
        private IEnumerable<string> _registeredAddress { get; }
        private IEnumerable<long> _messageIds { get; }
        internal RealmSearchContainFromAddressFieldCondition(ISearchResultFilter filter, IEnumerable<string> registeredAddress)
        {
            _filter = filter;
            // The address list is copied at construction, so later changes to the caller's
            // collection do not affect the search.
            _registeredAddress = new List<string>(registeredAddress);
        }

        internal RealmSearchContainFromAddressFieldCondition(ISearchResultFilter filter, IEnumerable<string> registeredAddress, IEnumerable<long> messageIds) : this(filter, registeredAddress)
        {
            _messageIds = messageIds?.ToList();
        }

        public IEnumerable<MessageObject> Execute(RealmWrapper realm)
        {
            var result = new List<MessageObject>();
            // The batch results are appended one after another with no Distinct step between
            // batches.
            foreach (var val in _registeredAddress.Buffer(SearchUnit))
            {
                var m = Execute(realm, val);
                result.AddRange(m);
            }
            return result;
        }

        internal IEnumerable<MessageObject> Execute(RealmWrapper realm, IList<string> targetAddresses)
        {
            // The early return also guarantees that condition is never null when it reaches Where.
            if (!targetAddresses.Any())
            {
                return Enumerable.Empty<MessageObject>();
            }

            var result = new List<MessageObject>();
            System.Linq.Expressions.Expression<System.Func<AddressObject, bool>> condition = null;
            foreach (var val in targetAddresses)
            {
                var c1 = SearchUtil.ContainsAddress(val, RealmAddressTypeUtil.ToInt(RealmAddressType.FROM));

                // The first address seeds the expression, and each later address is joined with
                // SearchUtil.Or, so addresses a, b and c give Or(Or(a, b), c).
                if (condition == null)
                {
                    condition = c1;
                    continue;
                }
                // prepare query
                condition = SearchUtil.Or(condition, c1);
            }

            SearchUtil.GetFromAddressQueryable(realm, _messageIds)
                .Where(condition).ForEach(obj =>
            {
                var message = obj.FromOwners.FirstOrDefault();
                if (message != null && _filter.Contains(message))
                {
                    result.Add(message);
                }
            });
            return result;
        }

        public bool IsRelatedFilter(HashSet<FilterUpdateReason> reasons)
        {
            return false;
        }
    }
}

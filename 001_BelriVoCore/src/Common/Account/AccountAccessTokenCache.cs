/*
 * Keeps one token holder per account id in memory, and both Set and Get lock the dictionary while
 * using it.
 */
using System.Collections.Generic;

namespace BelriVo.Core.Common.Account {
	public class AccountAccessTokenCache : IAccountAccessTokenCache
	{
		/// <summary>
		/// Both calls lock on this dictionary, and Get returns a holder as stored without looking
		/// at Expire.
		/// </summary>
		private readonly Dictionary<int, IAccessTokenHolder> _cache = new Dictionary<int, IAccessTokenHolder>();

		public void Set(int accountId, IAccessTokenHolder holder)
		{
			lock (_cache)
			{
				// The indexer replaces any earlier holder for the same id, and a null holder is
				// stored as given.
				_cache[accountId] = holder;
			}
		}

		public IAccessTokenHolder Get(int accountId)
		{
			lock (_cache)
			{
				if (_cache.TryGetValue(accountId, out var holder))
				{
					return holder;
				}
			}

			// Reached when the id has no entry, so a caller cannot tell a missing id from a stored
			// null.
			return null;
		}
	}
}

/*
 * Stores and looks up one token holder per int account id.
 */
namespace BelriVo.Core.Common.Account {
	public interface IAccountAccessTokenCache {
		void Set(int accountId, IAccessTokenHolder holder);
		IAccessTokenHolder Get(int accountId);
	}
}

/*
 * Maps an account to its IAccountBehavior bundle.
 */
namespace BelriVo.Core {
	public interface IAccountBehaviorResolver {
		IAccountBehavior Resolve(IAccount account);
	}
}

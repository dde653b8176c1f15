/*
 * Picks the IProtocolTaskLists implementation to use for a given account.
 */
namespace BelriVo.Core.Protocol {
	public interface IProtocolTaskListsResolver {
		IProtocolTaskLists GetOperations(IAccount account);
	}
}

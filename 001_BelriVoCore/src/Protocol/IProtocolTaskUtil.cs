/*
 * Checks asynchronously whether a session type may run and returns an error code; the data store
 * is optional.
 */
using System.Threading.Tasks;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Protocol {
	public interface IProtocolTaskUtil {
		Task<ProtocolErrorCodes> CanSendAndReceiveAsync(SessionType sessionType, CommonDataStore dataStore = null);
	}
}

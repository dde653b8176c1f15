/*
 * Reports the active network type and out-of-range state, and prepares or releases a mobile
 * network.
 */
using System.Threading.Tasks;

namespace BelriVo.Core.Protocol {
	public interface INetworkInfo
	{
		bool IsOutOfRange(NetworkType network);
		NetworkType GetActiveNetworkType();
		Task PrepareMobileNetworkTask();
		void ReleaseNetwork();
	}
}

/*
 * Network kinds returned by INetworkInfo.GetActiveNetworkType; None is zero.
 */
namespace BelriVo.Core.Protocol
{
	public enum NetworkType
	{
		None = 0,
		Mobile = 1,
		Wifi = 2,
		Other = 3
	}
}

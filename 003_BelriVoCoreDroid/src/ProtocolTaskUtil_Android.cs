/*
 * Android subclass of ProtocolTaskUtil that only adds an empty constructor.
 */
using BelriVo.Core.Protocol;
namespace BelriVo.Core.Droid
{
	public class ProtocolTaskUtil_Android : ProtocolTaskUtil
	{
		public ProtocolTaskUtil_Android()
		{
		}
	}
}

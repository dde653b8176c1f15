/*
 * Android subclass of the IMAP service that only calls the base constructor.
 */
using BelriVo.Core.Protocol;

namespace BelriVo.Core.Droid
{
	public class ImapService_Android : ImapService
	{
		public ImapService_Android() : base()
		{
		}
	}
}

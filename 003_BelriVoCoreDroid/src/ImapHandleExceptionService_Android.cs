/*
 * Android subclass of the IMAP exception handling service that only calls the base constructor.
 */
using BelriVo.Core.LibraryAdapter.Protocol.Imap4;

namespace BelriVo.Core.Droid
{
	public class ImapHandleExceptionService_Android : ImapHandleExceptionService
	{
		public ImapHandleExceptionService_Android() : base()
		{
		}
	}
}

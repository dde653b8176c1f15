/*
 * Android subclass of the MailKit IMAP factory that only calls the base constructor.
 */
using BelriVo.Core.LibraryAdapter.Protocol.Imap4;

namespace BelriVo.Core.Droid
{
	public class MailKitImapFactory_Android : MailKitImapFactory
	{
		public MailKitImapFactory_Android() : base()
		{
		}
	}
}

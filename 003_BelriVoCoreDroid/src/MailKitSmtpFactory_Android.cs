/*
 * Android subclass of MailKitSmtpFactory that only adds an empty constructor.
 */
using BelriVo.Core.LibraryAdapter.Protocol.Smtp;
namespace BelriVo.Core.Droid
{
	public class MailKitSmtpFactory_Android : MailKitSmtpFactory
	{
		public MailKitSmtpFactory_Android()
		{
		}
	}
}

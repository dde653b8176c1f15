/*
 * Android subclass of SmtpHandleExceptionService that only adds an empty constructor.
 */
using BelriVo.Core.LibraryAdapter.Protocol.Smtp;
namespace BelriVo.Core.Droid
{
	public class SmtpHandleExceptionService_Android : SmtpHandleExceptionService
	{
		public SmtpHandleExceptionService_Android()
		{
		}
	}
}

/*
 * Android subclass of SmtpService that only adds an empty constructor.
 */
using BelriVo.Core.Protocol;
namespace BelriVo.Core.Droid
{
	public class SmtpService_Android : SmtpService
	{
		public SmtpService_Android()
		{
		}
	}
}

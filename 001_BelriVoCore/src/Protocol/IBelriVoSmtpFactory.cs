/*
 * Creates SMTP clients, either plain or over a supplied stream.
 */
using System.IO;

namespace BelriVo.Core.Protocol {
	public interface IBelriVoSmtpFactory {
		IBelriVoSmtpClient GetClient();
		IBelriVoSmtpClient GetClient(Stream stream);
	}
}

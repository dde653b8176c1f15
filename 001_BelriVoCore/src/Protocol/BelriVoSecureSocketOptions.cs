/*
 * Connection security choice passed to Connect on both the IMAP and SMTP clients.
 */
namespace BelriVo.Core.Protocol {
	public enum BelriVoSecureSocketOptions {
		Auto,
		None,
		SslOnConnect,
		StartTls,
		StartTlsWhenAvailable,
	}
}

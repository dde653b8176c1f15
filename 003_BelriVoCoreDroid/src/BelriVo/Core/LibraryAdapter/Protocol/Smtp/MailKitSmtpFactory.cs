/*
 * Creates SMTP client wrappers, either without logging or with the SMTP conversation logged to a
 * caller-supplied stream. Each call returns a new, unconnected client that the caller owns and
 * must dispose.
 */
using System.IO;
using System.Security;

using BelriVo.Core.Protocol;

namespace BelriVo.Core.LibraryAdapter.Protocol.Smtp
{
    /// <summary>
    /// Smpt Factory.
    /// </summary>
    [SecuritySafeCritical]
    public class MailKitSmtpFactory : IBelriVoSmtpFactory
    {
        /// <inheritdoc />
        public IBelriVoSmtpClient GetClient()
        {
            return new MailKitSmtpClient();
        }

        /// <inheritdoc />
        public IBelriVoSmtpClient GetClient(Stream stream)
        {
            return new MailKitSmtpClient(stream);
        }
    }
}

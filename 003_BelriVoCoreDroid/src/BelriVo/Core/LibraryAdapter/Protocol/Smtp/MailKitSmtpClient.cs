/*
 * Adapts a MailKit SmtpClient to the app's IBelriVoSmtpClient interface. Each call goes to one
 * inner client created in the constructor. MailKit expects Connect first, then Authenticate or
 * AuthenticateByOAuth2, then Send, and finally Disconnect and Dispose; this class forwards calls
 * without enforcing that order. Send first converts the app's message into a MimeMessage through
 * MimeUtils.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Security;

using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;
using BelriVo.Core.LibraryAdapter.Utility;
using MailKit;
using MailKit.Security;
using MailKit.Net.Smtp;

namespace BelriVo.Core.LibraryAdapter.Protocol.Smtp
{
    /// <summary>
    /// Smpt Client.
    /// </summary>
    [SecuritySafeCritical]
    public class MailKitSmtpClient : IBelriVoSmtpClient
    {
        /// <summary>
        /// Every method uses this one client. Its internal setter lets other code in the assembly
        /// replace it.
        /// </summary>
        internal SmtpClient Client { get; set; }

        public MailKitSmtpClient()
            : base()
        {
            this.Client = new SmtpClient();
        }

        public MailKitSmtpClient(Stream stream)
            : base()
        {
            // ProtocolLogger writes the raw SMTP conversation to the given stream.
            this.Client = new SmtpClient(new ProtocolLogger(stream));
        }

        #region Implementation of IBelriVoClient

        /// <inheritdoc />
        public HashSet<String> AuthenticationMechanisms
        {
            // Returns the inner client's own set. MailKit fills it from the server's EHLO reply,
            // so it is empty before Connect.
            get { return this.Client.AuthenticationMechanisms; }
        }

        /// <inheritdoc />
        public void Connect(String host, int port, BelriVoSecureSocketOptions options,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // The app's option is translated by ConvertSecureSocketOptions, and unknown values
            // become Auto.
            this.Client.Connect(
                host,
                port,
                options.ConvertSecureSocketOptions(),
                cancellationToken: cancellationToken);
        }

        /// <inheritdoc />
        public void Authenticate(String userName, String password, CancellationToken cancellationToken = default(CancellationToken))
        {
            this.Client.Authenticate(userName, password, cancellationToken);
        }

        /// <inheritdoc />
        [SecurityCritical]
        public void AuthenticateByOAuth2(String userName, String accessToken, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Authenticates with an OAuth2 access token in place of a password.
            var oauth2 = new SaslMechanismOAuth2(userName, accessToken);

            this.Client.Authenticate(oauth2, cancellationToken);
        }

        /// <inheritdoc />
        public void Disconnect(Boolean quit, CancellationToken cancellationToken = default(CancellationToken))
        {
            this.Client.Disconnect(quit, cancellationToken);
        }

        /// <inheritdoc />
        public void Dispose()
        {
            this.Client.Dispose();
        }

        public void Send(IMessage message, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The conversion reads the body and attachments before any SMTP traffic, so conversion
            // errors (for example an unknown attachment type) are thrown here.
            var result = MimeUtils.ConvertMimeMessageFromBelriVoValue(message);
            this.Client.Send(result, cancellationToken);
        }

        #endregion Implementation of IBelriVoClient
    }
}

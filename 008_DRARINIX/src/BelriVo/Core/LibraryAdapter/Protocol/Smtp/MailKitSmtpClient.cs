using BelriVo.Core.LibraryAdapter.Utility;
using BelriVo.Core.Protocol;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace BelriVo.Core.LibraryAdapter.Protocol.Smtp
{
    /// <summary>
    /// MailKit SMTP client for Android.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    public class MailKitSmtpClient : IBelriVoSmtpClient
    {
        /// <summary>
        /// SmtpClient from the MailKit library.
        /// </summary>
        internal SmtpClient Client { get; set; }

        /// <summary>
        /// <see cref="IBelriVoSmtpClient.AuthenticationMechanisms"/>
        /// </summary>
        public HashSet<string> AuthenticationMechanisms
        {
            // Read straight from MailKit, so the set is only filled after Connect has received the
            // server's capabilities.
            get { return Client.AuthenticationMechanisms; }
        }

        /// <summary>
        /// Create a <see cref="MailKitSmtpClient"/>.
        /// </summary>
        public MailKitSmtpClient()
        {
            // Each instance owns its own MailKit client, and Dispose releases it.
            Client = new SmtpClient();
        }

        /// <summary>
        /// Create a <see cref="MailKitSmtpClient"/> instance for test.
        /// </summary>
        /// <param name="stream">Stream for test log.</param>
        public MailKitSmtpClient(Stream stream)
        {
            // For testing only.
            Client = new SmtpClient(new MailKit.ProtocolLogger(stream, leaveOpen: false));
        }

        /// <summary>
        /// <see cref="IBelriVoSmtpClient.Connect(string, int, BelriVoSecureSocketOptions, CancellationToken)" />
        /// </summary>
        public void Connect(string host, int port, BelriVoSecureSocketOptions options, CancellationToken cancellationToken = default)
        {
            // The app's socket option value is mapped to MailKit's own enum before connecting, so
            // callers never depend on MailKit types.
            Client.Connect(host, port, MailKitUtils.ConvertSecureSocketOptions(options), cancellationToken);
        }

        /// <summary>
        /// <see cref="IBelriVoSmtpClient.Authenticate(string, string, CancellationToken)"/>
        /// </summary>
        public void Authenticate(string userName, string password, CancellationToken cancellationToken = default)
        {
            Client.Authenticate(userName, password, cancellationToken);
        }

        /// <summary>
        /// <see cref="IBelriVoSmtpClient.AuthenticateByOAuth2(string, string, CancellationToken)"/>
        /// </summary>
        [System.Security.SecurityCritical]
        public void AuthenticateByOAuth2(string userName, string accessToken, CancellationToken cancellationToken = default)
        {
            // The access token is sent through the SASL XOAUTH2 mechanism instead of a password,
            // so the server must advertise support for it.
            var saslMechanismOAuth2 = new SaslMechanismOAuth2(userName, accessToken);
            Client.Authenticate(saslMechanismOAuth2, cancellationToken);
        }

        /// <summary>
        /// <see cref="IBelriVoSmtpClient.Disconnect(bool, CancellationToken)"/>
        /// </summary>
        public void Disconnect(bool quit, CancellationToken cancellationToken = default)
        {
            Client.Disconnect(quit, cancellationToken);
        }

        /// <summary>
        /// <see cref="IBelriVoSmtpClient.Dispose"/>
        /// </summary>
        public void Dispose()
        {
            // After this call the client cannot be connected again; create a new instance instead.
            Client.Dispose();
        }

        /// <summary>
        /// <see cref="IBelriVoSmtpClient.Send(Core.DataStore.IMessage, CancellationToken)"/>
        /// </summary>
        public void Send(Core.DataStore.IMessage message, CancellationToken cancellationToken = default)
        {
            // The app's message is converted to a MimeMessage for every send; nothing is kept
            // between calls.
            Client.Send(MimeUtils.ConvertMimeMessageFromBelriVoValue(message), cancellationToken);
        }
    }
}

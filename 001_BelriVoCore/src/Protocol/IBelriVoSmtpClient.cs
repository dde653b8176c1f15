/*
 * SMTP session abstraction: a caller connects with a security option, authenticates by password or
 * OAuth2 token, sends stored messages, then disconnects; the client is IDisposable. Its connection
 * members mirror those of the IMAP client.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace BelriVo.Core.Protocol {
	public interface IBelriVoSmtpClient : IDisposable {
		HashSet<string> AuthenticationMechanisms { get; }
		void Connect(string host, int port, BelriVoSecureSocketOptions options, CancellationToken cancellationToken = default(CancellationToken));
		void Authenticate(string userName, string password, CancellationToken cancellationToken = default(CancellationToken));
		void AuthenticateByOAuth2(string userName, string accessToken, CancellationToken cancellationToken = default(CancellationToken));
		void Disconnect(bool quit, CancellationToken cancellationToken = default(CancellationToken));
		/// <summary>
		/// Takes a DataStore.IMessage directly, the same message type the IMAP side appends.
		/// </summary>
		void Send(DataStore.IMessage message, CancellationToken cancellationToken = default(CancellationToken));
	}
}

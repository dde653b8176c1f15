/*
 * IMAP session abstraction. A caller connects with a security option, authenticates by password or
 * by OAuth2 token, and works with folders and message bodies. NoOp keeps the connection alive, and
 * Disconnect ends the session; the client is IDisposable. Most calls accept an optional
 * CancellationToken that defaults to none.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace BelriVo.Core.Protocol {
	public interface IBelriVoImapClient : IDisposable {
		HashSet<string> AuthenticationMechanisms { get; }
		void Connect(string host, int port, BelriVoSecureSocketOptions options, CancellationToken cancellationToken = default(CancellationToken));
		void Authenticate(string userName, string password, CancellationToken cancellationToken = default(CancellationToken));
		void AuthenticateByOAuth2(string userName, string accessToken, CancellationToken cancellationToken = default(CancellationToken));
		void Disconnect(bool quit, CancellationToken cancellationToken = default(CancellationToken));
		bool HasSpecialFolder();
		/// <summary>
		/// Groups folders by role, with each role mapping to a list of folders.
		/// </summary>
		Dictionary<BelriVoSpecialFolder, List<IBelriVoMailFolder>> GetFolders(CancellationToken cancellationToken = default(CancellationToken));
		IBelriVoMailFolder GetFolder(string folderName);
		IBelriVoMailFolder GetFolderWithFolderInfo(string folderName);
		IBelriVoMailFolder CreateFolder(string folderName);
		IBelriVoMailBody GetMessageBody(string folderName, DataStore.IMessage message, CancellationToken cancellationToken = default(CancellationToken));
		/// <summary>
		/// Unlike the overload above, this one takes an already obtained folder and summary instead
		/// of a folder name and stored message.
		/// </summary>
		IBelriVoMailBody GetMessageBody(IBelriVoMailFolder mailFolder, IBelriVoMessageSummary messageSummary, CancellationToken cancellationToken = default(CancellationToken));
		void NoOp();
	}
}

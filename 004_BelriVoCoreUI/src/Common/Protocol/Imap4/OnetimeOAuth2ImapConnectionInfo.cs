using System.Threading;
using BelriVo.Core.Common.Protocol.Imap4.Interfaces;
using BelriVo.Core.Protocol;

namespace BelriVo.Core.Common.Protocol.Imap4
{
    /// <summary>
    /// IMAP connection of an account being created, signed in with the access token just
    /// obtained rather than one refreshed from the stored account.
    /// </summary>
    public class OnetimeOAuth2ImapConnectionInfo : IBelriVoImapConnectionInfo
    {
        private readonly IAccount _account;
        private readonly string _accessToken;

        public OnetimeOAuth2ImapConnectionInfo(IAccount account, string accessToken)
        {
            _account = account;
            _accessToken = accessToken;
        }

        public void Connect(IBelriVoImapClient client, CancellationToken cancellationToken = default(CancellationToken))
        {
            client.Connect(_account.ReceiveServerAddress, _account.ReceivePort, (BelriVoSecureSocketOptions)_account.ReceiveSecurity, cancellationToken);
        }

        public void Authenticate(IBelriVoImapClient client, CancellationToken cancellationToken = default(CancellationToken))
        {
            client.AuthenticateByOAuth2(_account.ReceiveUserName, _accessToken, cancellationToken);
        }
    }
}

using System.Threading;
using BelriVo.Core.Common.Protocol.Imap4.Interfaces;

namespace BelriVo.Core.Protocol
{
    /// <summary>
    /// Connection information for the receiving side of an account.
    /// </summary>
    public static class ImapConnectionInfoFactory
    {
        public static IBelriVoImapConnectionInfo NewInstance(IAccount account)
        {
            return new AccountImapConnectionInfo(account);
        }

        class AccountImapConnectionInfo : IBelriVoImapConnectionInfo
        {
            readonly IAccount _account;

            internal AccountImapConnectionInfo(IAccount account)
            {
                _account = account;
            }

            public void Connect(IBelriVoImapClient client, CancellationToken cancellationToken = default(CancellationToken))
            {
                client.Connect(_account.ReceiveServerAddress, _account.ReceivePort, (BelriVoSecureSocketOptions)_account.ReceiveSecurity, cancellationToken);
            }

            public void Authenticate(IBelriVoImapClient client, CancellationToken cancellationToken = default(CancellationToken))
            {
                if (_account.ReceiveAuthentication == AccountAuthenticationType.OAuth2)
                {
                    client.AuthenticateByOAuth2(_account.ReceiveUserName,
                        AccountAccessToken.Get(_account, _account.ReceiveOAuth2ServiceType, _account.ReceivePassword), cancellationToken);
                }
                else
                {
                    client.Authenticate(_account.ReceiveUserName, _account.ReceivePassword, cancellationToken);
                }
            }
        }
    }
}

using System.Threading;
using BelriVo.Core.Common.Protocol.Smtp.Interfaces;

namespace BelriVo.Core.Protocol
{
    /// <summary>
    /// Connection information for the sending side of an account.
    /// </summary>
    public static class SmtpConnectionInfoFactory
    {
        public static IBelriVoSmtpConnectionInfo NewInstance(IAccount account)
        {
            return new AccountSmtpConnectionInfo(account);
        }

        class AccountSmtpConnectionInfo : IBelriVoSmtpConnectionInfo
        {
            readonly IAccount _account;

            internal AccountSmtpConnectionInfo(IAccount account)
            {
                _account = account;
            }

            public void Connect(IBelriVoSmtpClient client, CancellationToken cancellationToken = default(CancellationToken))
            {
                client.Connect(_account.SendServerAddress, _account.SendPort, (BelriVoSecureSocketOptions)_account.SendSecurity, cancellationToken);
            }

            public void Authenticate(IBelriVoSmtpClient client, CancellationToken cancellationToken = default(CancellationToken))
            {
                if (_account.SendAuthentication == AccountAuthenticationType.OAuth2)
                {
                    client.AuthenticateByOAuth2(_account.SendUserName,
                        AccountAccessToken.Get(_account, _account.SendOAuth2ServiceType, _account.SendPassword), cancellationToken);
                }
                else
                {
                    client.Authenticate(_account.SendUserName, _account.SendPassword, cancellationToken);
                }
            }
        }
    }
}

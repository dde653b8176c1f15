using System.Threading;
using BelriVo.Core.Common.Protocol.Smtp.Interfaces;
using BelriVo.Core.Protocol;

namespace BelriVo.Core.Common.Protocol.Smtp
{
    /// <summary>
    /// SMTP connection of an account being created, signed in with the access token just
    /// obtained rather than one refreshed from the stored account.
    /// </summary>
    public class OnetimeOAuth2SmtpConnectionInfo : IBelriVoSmtpConnectionInfo
    {
        private readonly IAccount _account;
        private readonly string _accessToken;

        public OnetimeOAuth2SmtpConnectionInfo(IAccount account, string accessToken)
        {
            _account = account;
            _accessToken = accessToken;
        }

        public void Connect(IBelriVoSmtpClient client, CancellationToken cancellationToken = default(CancellationToken))
        {
            client.Connect(_account.SendServerAddress, _account.SendPort, (BelriVoSecureSocketOptions)_account.SendSecurity, cancellationToken);
        }

        public void Authenticate(IBelriVoSmtpClient client, CancellationToken cancellationToken = default(CancellationToken))
        {
            client.AuthenticateByOAuth2(_account.SendUserName, _accessToken, cancellationToken);
        }
    }
}

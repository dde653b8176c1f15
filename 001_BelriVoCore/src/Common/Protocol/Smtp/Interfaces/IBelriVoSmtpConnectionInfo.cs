/*
 * Contract for opening a connection on an SMTP client and then authenticating it, each step
 * cancellable through an optional token.
 */
using System.Threading;
using BelriVo.Core.Protocol;

namespace BelriVo.Core.Common.Protocol.Smtp.Interfaces
{
    public interface IBelriVoSmtpConnectionInfo
    {
        void Connect(IBelriVoSmtpClient client, CancellationToken cancellationToken = default(CancellationToken));

        void Authenticate(IBelriVoSmtpClient client, CancellationToken cancellationToken = default(CancellationToken));
    }
}

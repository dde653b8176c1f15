/*
 * Contract for opening a connection on an IMAP client and then authenticating it, each step
 * cancellable through an optional token.
 */
using System.Threading;
using BelriVo.Core.Protocol;

namespace BelriVo.Core.Common.Protocol.Imap4.Interfaces
{
    public interface IBelriVoImapConnectionInfo
    {
        void Connect(IBelriVoImapClient client, CancellationToken cancellationToken = default(CancellationToken));

        void Authenticate(IBelriVoImapClient client, CancellationToken cancellationToken = default(CancellationToken));
    }
}

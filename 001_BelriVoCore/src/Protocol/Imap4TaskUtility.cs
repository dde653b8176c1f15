using System;
using System.Net.Sockets;
using System.Threading.Tasks;
using Unity;

namespace BelriVo.Core.Protocol
{
    public static class Imap4TaskUtility
    {
        public static async Task<ProtocolErrorCodes> CanSendAndReceiveAsync(SessionType sessionType)
        {
            // Resolves the implementation from the shared Unity container on every call, so that
            // registration must exist before this runs.
            var protocolTaskUtil = Dependency.DependencyManager.Instance.Container.Resolve<IProtocolTaskUtil>();
            // Passes null as the second argument and returns the resolved result unchanged.
            return await protocolTaskUtil.CanSendAndReceiveAsync(sessionType, null);
        }
    }
}

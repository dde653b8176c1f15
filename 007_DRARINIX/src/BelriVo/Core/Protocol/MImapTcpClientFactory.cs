using BelriVo.Core.Dependency;
using Unity;

namespace BelriVo.Core.Protocol
{
    /// <summary>
    /// The platform registers its own factory in the container; without one, plain TCP clients are made.
    /// </summary>
    public class MImapTcpClientFactory
    {
        public static MImapTcpClientFactory Instance =>
            DependencyManager.Instance.Container.IsRegistered<MImapTcpClientFactory>()
                ? DependencyManager.Instance.Container.Resolve<MImapTcpClientFactory>()
                : new MImapTcpClientFactory();

        public virtual IMImapTcpClient NewMImapTcpClient(bool secure)
        {
            return new DefaultMImapTcpClient();
        }
    }
}

/*
 * Hands back a new ProductionServerConfiguration on every call, whatever ServerConfigurationType
 * has been stored.
 */
using Xamarin.Forms;

namespace DRARINIX.ImapProvisioning
{
    public class ServerConfigurationFactory : IServerConfigurationFactory
    {
        public ServerConfiguration GetServerConfiguration()
        {
            return new ProductionServerConfiguration();
        }
    }
}

using BelriVo.Core.Protocol;
using DRARINIX.MImap.Droid.Secure;

namespace DRARINIX.MImap.Droid
{
    /// <summary>
    /// Hands the MImap engine an SSL client on Android for secure connections; plain connections
    /// keep the core's TCP client.
    /// </summary>
    public class MImapTcpClientFactory_Anroid : MImapTcpClientFactory
    {
        public override IMImapTcpClient NewMImapTcpClient(bool secure)
        {
            if (secure)
            {
                return new MImapSecureClient();
            }

            return base.NewMImapTcpClient(secure);
        }
    }
}

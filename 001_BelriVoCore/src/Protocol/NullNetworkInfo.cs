/*
 * INetworkInfo that does nothing. It never reports out of range and gives None as the active
 * network. Its preparation task only runs an empty action on the thread pool, and releasing does
 * nothing.
 */
using System.Threading.Tasks;

namespace BelriVo.Core.Protocol
{
    public class NullNetworkInfo : INetworkInfo
    {
        public bool IsOutOfRange(NetworkType network) => false;

        public NetworkType GetActiveNetworkType() => NetworkType.None;

        public Task PrepareMobileNetworkTask()
        {
            return Task.Run(() =>
            {

            });
        }

        public void ReleaseNetwork()
        {


        }
    }
}

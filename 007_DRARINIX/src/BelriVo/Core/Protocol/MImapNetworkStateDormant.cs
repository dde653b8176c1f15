using System;
using BelriVo.Core.Dependency;
using Unity;

namespace BelriVo.Core.Protocol
{
    /// <summary>
    /// 未接続状態です。
    /// </summary>
    class MImapNetworkStateDormant : MImapNetworkStateBase
    {
        internal MImapNetworkStateDormant(MImapNetwork network) : base(network)
        {
        }

        public override void Close()
        {
        }

        public override int Connect(string address, int addrType, int port)
        {
            try
            {
                Network.Client.ConnectAsync(address, port).GetAwaiter().GetResult();
            }
            catch (Exception)
            {
                return (int)MImapNetworkResult.NETWORK_E_GENERIC;
            }
            Network.State = new MImapNetworkStateConnected(Network);
            return (int)MImapNetworkResult.NETWORK_E_OK;
        }

        public override bool IsConnected()
        {
            return false;
        }

        public override int Read(byte[] outByteArray, int byteLen)
        {
            return (int)MImapNetworkResult.NETWORK_E_GENERIC;
        }

        public override int Write(byte[] byteArray, int byteLen)
        {
            return (int)MImapNetworkResult.NETWORK_E_GENERIC;
        }

        public override int DnsQueryIsResolved()
        {
            return 0;
        }

        public override bool IsOutOfRange()
        {
            return DependencyManager.Instance.Container.Resolve<INetworkInfo>().IsOutOfRange(Network.ActiveNetworkType);
        }

        public override void Cancel()
        {
        }
    }
}

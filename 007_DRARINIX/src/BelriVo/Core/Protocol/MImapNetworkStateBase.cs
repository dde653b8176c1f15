namespace BelriVo.Core.Protocol
{
    /// <summary>
    /// 接続状態の基底クラスです。
    /// </summary>
    abstract class MImapNetworkStateBase : IMImapNetworkState
    {
        protected MImapNetwork Network { get; }

        internal MImapNetworkStateBase(MImapNetwork network)
        {
            Network = network;
        }

        // The socket is opened by Connect; opening has nothing more to do.
        public virtual void Open()
        {
        }

        public virtual void Close()
        {
            Network.Client.DisconnectAsync().Wait();
            Network.State = new MImapNetworkStateDormant(Network);
        }

        public abstract int Connect(string address, int addrType, int port);

        public abstract bool IsConnected();

        public abstract int Read(byte[] outByteArray, int byteLen);

        public abstract int Write(byte[] byteArray, int byteLen);

        public abstract int DnsQueryIsResolved();

        public abstract bool IsOutOfRange();

        public abstract void Cancel();
    }
}

/*
 * Implements the connected state of the M-IMAP network state object, working on the MImapNetwork
 * passed to the base class. Reads and writes go to Network.Client and return -2 when the client
 * cannot read or write, -1 when the call throws, and otherwise a byte count. The other members
 * give fixed answers for a live connection: it reports itself connected, reports no name
 * resolution pending, and refuses a new Connect. The out-of-range check is looked up through the
 * dependency container for the network type in use.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Protocol;
using System;
using Unity;
using Unity.Resolution;

namespace BelriVo.Core.Protocol
{
    /// <summary>
    /// 接続状態です。
    /// </summary>
    class MImapNetworkStateConnected : MImapNetworkStateBase, IMImapNetworkState
    {
        /// <summary>
        /// ネットワーク接続状態クラスを初期化します。
        /// </summary>
        /// <param name="network">ネットワーク接続状態</param>
        internal MImapNetworkStateConnected(MImapNetwork network) : base(network)
        {
        }

        /// <summary>
        /// 接続を開始します。
        /// </summary>
        /// <param name="address">サーバアドレス</param>
        /// <param name="addrType">アドレスタイプ</param>
        /// <param name="port">ポート番号</param>
        /// <returns></returns>
        public override int Connect(string address, int addrType, int port)
        {
            // A second Connect while already connected is refused with -1, and the current
            // connection is left in place.
            return -1;
        }

        /// <summary>
        /// 接続しているかどうか確認します。
        /// </summary>
        /// <returns>接続の場合 true</returns>
        public override bool IsConnected()
        {
            return true;
        }

        /// <summary>
        /// ソケットから読み込みます。
        /// </summary>
        /// <param name="outByteArray">読み込んだバイト配列</param>
        /// <param name="byteLen">読み込むバイト数</param>
        /// <returns>読み込んだバイト数</returns>
        public override int Read(byte[] outByteArray, int byteLen)
        {
            if (!this.Network.Client.CanRead())
            {
                // -2 means the client cannot be read from right now, which callers can tell apart
                // from -1, a read that threw.
                return -2;
            }
            try
            {
                return this.Network.Client.Read(outByteArray, 0, byteLen);
            }
            catch (Exception)
            {
                // Any exception from the client is turned into -1, so no exception reaches the
                // caller.
                return -1;
            }
        }

        /// <summary>
        /// ソケットに書き込みます。
        /// </summary>
        /// <param name="byteArray">書き込むバイト配列</param>
        /// <param name="byteLen">書き込むバイト数</param>
        /// <returns>書き込みが完了したバイト数</returns>
        public override int Write(byte[] byteArray, int byteLen)
        {
            if (!this.Network.Client.CanWrite())
            {
                return -2;
            }
            // On success the method reports the full byteLen as written, because Client.Write
            // returns no count.
            var result = byteLen;
            try
            {
                this.Network.Client.Write(byteArray, 0, byteLen);
            }
            catch (Exception)
            {
                // A write that throws returns -1, and this replaces the optimistic byteLen set
                // above.
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// 名前解決の状態を確認します。
        /// </summary>
        /// <returns>名前解決中である場合 -1。それ以外の場合 0</returns>
        public override int DnsQueryIsResolved()
        {
            // 0 means resolution is finished, which always holds once this state is reached.
            return 0;
        }

        /// <summary>
        /// 周波数エリアを確認します。
        /// </summary>
        /// <returns></returns>
        public override bool IsOutOfRange()
        {
            // INetworkInfo is resolved from the container on each call, so the registration must
            // exist before this runs.
            var networkInfo = DependencyManager.Instance.Container.Resolve<INetworkInfo>();
            return networkInfo.IsOutOfRange(Network.ActiveNetworkType);
        }

        /// <summary>
        /// 処理を中断します。
        /// </summary>
        public override void Cancel()
        {
        }
    }
}

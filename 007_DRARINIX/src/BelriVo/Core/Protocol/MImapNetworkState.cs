/*
 * Network state contract: open, connect by address, address type and port, read and write byte
 * arrays, poll DNS resolution, check range, and cancel. MImapNetworkResult names the int results:
 * 0 is OK, -1 generic, -2 would block, and -3 sleep.
 */
using System.Security;
using System.Runtime.ExceptionServices;
using BelriVo.Core.Services;
using System.Net.Sockets;
using BelriVo.Core.Protocol;

namespace BelriVo.Core.Protocol
{
    public interface IMImapNetworkState
    {
        void Open();

        void Close();

        int Connect(string address, int addrType, int port);

        bool IsConnected();

        int Read(byte[] outByteArray, int byteLen);

        int Write(byte[] byteArray, int byteLen);

        /// <summary>
        /// DNS名前解決シーケンスの監視
        /// </summary>
        int DnsQueryIsResolved();

        bool IsOutOfRange();

        void Cancel();
    }

    public enum MImapNetworkResult
    {
        NETWORK_E_OK = 0,
        NETWORK_E_GENERIC = -1,
        NETWORK_E_WOULDBLOCK = -2,
        NETWORK_E_IOSLEEP = -3,
    }
}

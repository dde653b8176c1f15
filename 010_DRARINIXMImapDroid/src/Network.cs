using System;
using System.Runtime.InteropServices;
using BelriVo.Core.Protocol;

namespace DRARINIX.MImap.Droid
{
    /// <summary>
    /// The native engine's socket: its callbacks forward to the session's MImapNetwork.
    /// </summary>
    public class Network
    {
        public TNetworkCallbacks NetworkCallbacks { get; }
        private readonly MImapNetwork MImapNetwork;

        public Network(MImapNetwork mimapNetwork)
        {
            MImapNetwork = mimapNetwork;
            NetworkCallbacks = new TNetworkCallbacks
            {
                openCbk = () => MImapNetwork.Open(),
                closeCbk = () => MImapNetwork.Close(),
                connectCbk = (addrBytes, addrBytesLen, addrType, port) => MImapNetwork.Connect(addrBytes, addrBytesLen, addrType, port),
                isConnectedCbk = () => MImapNetwork.IsConnected(),
                readCbk = (outByteArray, byteLen) => MImapNetwork.Read(outByteArray, byteLen),
                writeCbk = (byteArray, byteLen) => MImapNetwork.Write(byteArray, byteLen),
                dnsQueryIsResolvedCbk = () => MImapNetwork.DnsQueryIsResolved(),
                isOutOfRangeCbk = () => MImapNetwork.IsOutOfRange(),
                cancelCbk = () => MImapNetwork.Cancel(),
                getCommunicationLastErrorCbk = () => MImapNetwork.GetCommunicationLastError()
            };
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct TNetworkCallbacks
        {
            public TNetworkCallbacks_Open openCbk;
            public TNetworkCallbacks_Close closeCbk;
            public TNetworkCallbacks_Connect connectCbk;
            public TNetworkCallbacks_IsConnected isConnectedCbk;
            public TNetworkCallbacks_Read readCbk;
            public TNetworkCallbacks_Write writeCbk;
            public TNetworkCallbacks_DnsQueryIsResolved dnsQueryIsResolvedCbk;
            public TNetworkCallbacks_IsOutOfRange isOutOfRangeCbk;
            public TNetworkCallbacks_Cancel cancelCbk;
            public TNetworkCallbacks_GetCommunicationLastError getCommunicationLastErrorCbk;
        }

        public delegate void TNetworkCallbacks_Open();
        public delegate void TNetworkCallbacks_Close();
        public delegate int TNetworkCallbacks_Connect(IntPtr addrBytes, int addrBytesLen, int addrType, int port);
        public delegate bool TNetworkCallbacks_IsConnected();
        public delegate int TNetworkCallbacks_Read(IntPtr outByteArray, int byteLen);
        public delegate int TNetworkCallbacks_Write(IntPtr byteArray, int byteLen);
        public delegate int TNetworkCallbacks_DnsQueryIsResolved();
        public delegate bool TNetworkCallbacks_IsOutOfRange();
        public delegate void TNetworkCallbacks_Cancel();
        public delegate int TNetworkCallbacks_GetCommunicationLastError();
    }
}

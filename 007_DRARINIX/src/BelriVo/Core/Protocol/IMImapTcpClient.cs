/*
 * Disposable TCP client with async connect and disconnect, synchronous reads and writes by buffer,
 * offset and count, and readiness checks.
 */
using System;
using System.Threading.Tasks;

namespace BelriVo.Core.Protocol
{
    public interface IMImapTcpClient : IDisposable
    {
        Task ConnectAsync(string address, int port);

        Task DisconnectAsync();

        int Read(byte[] buffer, int offset, int count);

        bool CanRead();

        void Write(byte[] buffer, int offset, int count);

        bool CanWrite();
    }
}

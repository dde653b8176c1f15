/*
 * Wraps one TcpClient behind IMImapTcpClient and takes a lock on the instance for every call that
 * touches it. Reads fetch the stream under the lock but read outside it.
 */
using System;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace BelriVo.Core.Protocol
{
	public class DefaultMImapTcpClient : IMImapTcpClient
	{
		private TcpClient Client { get; } = new TcpClient();

		public DefaultMImapTcpClient()
		{
		}

		public Task ConnectAsync(string address, int port)
		{
			lock (this)
			{
				// The lock covers only starting the connect; the returned task completes after the
				// lock is released.
				return Client.ConnectAsync(address, port);
			}
		}

		public Task DisconnectAsync()
		{
			lock (this)
			{
				Client.Close();
				return Task.CompletedTask;
			}
		}

		public int Read(byte[] buffer, int offset, int count)
		{
			NetworkStream stream;
			lock (this)
			{
				stream = Client.GetStream();
			}
			// Reading outside the lock keeps a blocking read from stalling Write or
			// DisconnectAsync.
			return stream.Read(buffer, offset, count);
		}

		public bool CanRead()
		{
			lock (this)
			{
				return Client.GetStream().CanRead;
			}
		}

		public void Write(byte[] buffer, int offset, int count)
		{
			lock (this)
			{
				Client.GetStream().Write(buffer, offset, count);
			}
		}

		public bool CanWrite()
		{
			lock (this)
			{
				return Client.GetStream().CanWrite;
			}
		}

		#region Disposable support

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// The finalizer passes false, so only an explicit Dispose releases the socket.
			if (disposing)
				lock (this)
				{
					Client.Dispose();
				}
		}

		~DefaultMImapTcpClient()
		{
			Dispose(false);
		}

		#endregion
	}
}

namespace BelriVo.Core.Protocol
{
	using System;
	using System.Net.Security;
	using System.Net.Sockets;
	using System.Runtime.InteropServices;
	using System.Security.Authentication;
	using System.Security.Cryptography.X509Certificates;

	#region MImapNetwork.cs
	public class MImapNetwork : IDisposable
	{
		internal IMImapNetworkState State { get; set; }
		internal IMImapTcpClient  Client { get; set; }

		/// <summary>
		///     Reason for error
		/// </summary>
		public ErrorReasons ErrorReason { get; set; }

		public NetworkType ActiveNetworkType { get; set; }

		/// <summary>
		/// Every public operation goes through State, so each call's result depends on the current
		/// state, which starts as dormant.
		/// </summary>
		public MImapNetwork(bool secure = false)
		{
			Client = MImapTcpClientFactory.Instance.NewMImapTcpClient(secure);
			State = new MImapNetworkStateDormant(this);
		}

		/// <summary>
		///     This constructor is for unit test only.
		///     Please do not use this for your applications
		/// </summary>
		/// <param name="client">IMImapTCPClient for testing</param>
		internal MImapNetwork(IMImapTcpClient client)
		{
			Client = client;
			State = new MImapNetworkStateDormant(this);
		}

		public virtual void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing) Client.Dispose();
		}

		/// <summary>
		/// The finalizer passes false so that Client, which may already be finalized, is not
		/// touched.
		/// </summary>
		~MImapNetwork()
		{
			Dispose(false);
		}

		/// <summary>
		///     Open socket
		/// </summary>
		public void Open()
		{
			State.Open();
		}

		/// <summary>
		///     Close socket
		/// </summary>
		public void Close()
		{
			State.Close();
		}

		/// <summary>
		///     Connect to the socket
		/// </summary>
		/// <param name="addrBytes">IP Address</param>
		/// <param name="addrType">0: IP v4, 1: IP v6</param>
		/// <param name="port">Port #</param>
		/// <returns>0: Connected, 1: Not connected</returns>
		public int Connect(IntPtr addrBytes, int addrBytesLen, int addrType, int port)
		{
			// The address is read as a zero-terminated ANSI string from the pointer.
			var addr = Marshal.PtrToStringAnsi(addrBytes);
			return State.Connect(addr, addrType, port);
		}

		public bool IsConnected()
		{
			return State.IsConnected();
		}

		/// <summary>
		/// These values reach native callers as ints through GetCommunicationLastError, so
		/// renumbering them changes what callers see.
		/// </summary>
		public enum ErrorReasons
		{
			None = 0,
			SslHandshake = 1,
			SslCertificate = 2,
			OutOfRange = 4,
			Timeout = 5,
			Other = 6
		}

		public int Read(IntPtr outByteArray, int byteLen)
		{
			// A zero-length request returns 0 without asking the state.
			if (byteLen == 0) return 0;
			var outBytes = new byte[byteLen];
			var rl = State.Read(outBytes, byteLen);
			// Only the rl bytes actually read are copied back, and nothing is copied when rl is 0
			// or negative.
			if (rl > 0) Marshal.Copy(outBytes, 0, outByteArray, rl);
			return rl;
		}

		/// <summary>
		///     Write
		/// </summary>
		/// <param name="byteArray">IntPtr unmanaged buffer pointer</param>
		/// <param name="byteLen">buffer size</param>
		public int Write(IntPtr byteArray, int byteLen)
		{
			var inBytes = new byte[byteLen];
			// All byteLen bytes are copied from native memory before the state sees them, so
			// byteLen must not exceed the buffer.
			Marshal.Copy(byteArray, inBytes, 0, byteLen);
			return State.Write(inBytes, byteLen);
		}

		/// <summary>
		///     Returns if DNS query is resolved.
		///     This should be called if DNS query is called asynchronously
		/// </summary>
		/// <returns>0: ok, 1: not resolved</returns>
		public int DnsQueryIsResolved()
		{
			return State.DnsQueryIsResolved();
		}

		/// <summary>
		///     Return if communication encounters error
		/// </summary>
		/// <returns>true: error, false: no error</returns>
		public bool IsOutOfRange()
		{
			return State.IsOutOfRange();
		}

		public void Cancel()
		{
		}

		/// <summary>
		///     Get last error while communicating
		/// </summary>
		public int GetCommunicationLastError()
		{
			// An out-of-range condition replaces whatever reason was stored.
			if (State.IsOutOfRange()) ErrorReason = ErrorReasons.OutOfRange;
			return (int)ErrorReason;
		}
	}
	#endregion
}

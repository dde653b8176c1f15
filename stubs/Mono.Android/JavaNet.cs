// Stand-in for Android (Mono.Android): not the real Mono.Android. java.net sockets and javax.net.ssl,
// done with .NET's TcpClient and SslStream.
using System;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;

namespace Java.Net
{
    public class SocketException : Java.IO.IOException
    {
        public SocketException(string message, System.Exception cause) : base(message, cause) { }
    }

    public class ConnectException : SocketException
    {
        public ConnectException(string message, System.Exception cause) : base(message, cause) { }
    }

    public class SocketTimeoutException : Java.IO.IOException
    {
        public SocketTimeoutException(string message, System.Exception cause) : base(message, cause) { }
    }

    public abstract class SocketAddress : Java.Lang.Object
    {
    }

    public class InetSocketAddress : SocketAddress
    {
        public InetSocketAddress(string hostname, int port) { HostName = hostname; Port = port; }
        public string HostName { get; }
        public int Port { get; }
    }

    /// <summary>A java.net.Socket over a TcpClient; InputStream and OutputStream are .NET streams.</summary>
    public class Socket : Java.Lang.Object
    {
        protected TcpClient Client;
        protected System.IO.Stream Stream;
        protected string Host;
        public bool IsConnected => Client?.Connected ?? false;
        public bool IsClosed { get; private set; }
        public int SoTimeout
        {
            get => Client?.ReceiveTimeout ?? 0;
            set { if (Client != null) { Client.ReceiveTimeout = value; Client.SendTimeout = value; } }
        }
        public System.IO.Stream InputStream => Stream;
        public System.IO.Stream OutputStream => Stream;

        public virtual void Connect(SocketAddress endpoint, int timeout)
        {
            var address = (InetSocketAddress)endpoint;
            Host = address.HostName;
            Client = new TcpClient();
            try
            {
                if (!Client.ConnectAsync(address.HostName, address.Port).Wait(timeout))
                    throw new SocketTimeoutException("connect timed out", null);
            }
            catch (AggregateException e) when (e.InnerException is System.Net.Sockets.SocketException se)
            {
                throw new ConnectException(se.Message, se);
            }
            Stream = Client.GetStream();
        }

        public virtual void Close()
        {
            IsClosed = true;
            Stream?.Dispose();
            Client?.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !IsClosed)
                Close();
        }
    }
}

namespace Javax.Net
{
    public abstract class SocketFactory : Java.Lang.Object
    {
        public abstract Java.Net.Socket CreateSocket();
    }
}

namespace Javax.Net.Ssl
{
    public interface ISSLSession
    {
        X509Certificate PeerCertificate { get; }
    }

    public interface IHostnameVerifier
    {
        bool Verify(string hostname, ISSLSession session);
    }

    public class SSLHandshakeException : Java.IO.IOException
    {
        public SSLHandshakeException(string message, System.Exception cause) : base(message, cause) { }
    }

    /// <summary>A TLS client socket: the handshake is SslStream's, checked against the machine's trust store.</summary>
    public class SSLSocket : Java.Net.Socket
    {
        private SslSession session;
        public ISSLSession Session => session;

        public void StartHandshake()
        {
            var host = Host;
            var ssl = new SslStream(Stream, false);
            try
            {
                ssl.AuthenticateAsClient(host);
            }
            catch (System.Exception e) when (e is System.Security.Authentication.AuthenticationException || e is System.IO.IOException)
            {
                throw new SSLHandshakeException(e.Message, e);
            }
            Stream = ssl;
            session = new SslSession(host, ssl.RemoteCertificate);
        }

        private sealed class SslSession : ISSLSession
        {
            public SslSession(string host, X509Certificate certificate) { PeerHost = host; PeerCertificate = certificate; }
            public string PeerHost { get; }
            public X509Certificate PeerCertificate { get; }
        }
    }

    public class SSLSocketFactory : SocketFactory
    {
        public static SocketFactory Default { get; } = new SSLSocketFactory();
        public override Java.Net.Socket CreateSocket() => new SSLSocket();
    }

    public static class HttpsURLConnection
    {
        public static IHostnameVerifier DefaultHostnameVerifier { get; } = new CertificateHostnameVerifier();

        private sealed class CertificateHostnameVerifier : IHostnameVerifier
        {
            public bool Verify(string hostname, ISSLSession session)
            {
                if (session?.PeerCertificate == null)
                    return false;
                var cert = new X509Certificate2(session.PeerCertificate);
                return cert.MatchesHostname(hostname);
            }
        }
    }
}

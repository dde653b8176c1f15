/*
 * Wraps a TLS socket for the mail protocol layer on Android. ConnectAsync takes a socket factory
 * from the shared MImapSslContext, connects to port 993, sets a 120-second timeout, runs the
 * handshake and host-name check, and stores the socket only if every step succeeds. Read and Write
 * then go straight to that socket's streams. DisconnectAsync closes the socket but keeps the field
 * set, while Dispose releases the socket and clears the field.
 */
using System;
using System.Threading.Tasks;
using Android.Util;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Protocol;
using Java.IO;
using Java.Net;
using Javax.Net;
using Javax.Net.Ssl;

namespace DRARINIX.MImap.Droid.Secure {
    /// <summary>
    /// SSL通信（IMIMAPSSL）を行うTCPクライアント。
    /// </summary>
    public class MImapSecureClient : IMImapTcpClient, System.IDisposable {
        private static readonly string Tag = "MImapSecureClient";
        /// <summary>接続先のポート番号（IMIMAP用のポート番号固定）</summary>
        private static readonly int SecurePort = 993; // IMIMAPS

        /// <summary>タイムアウト時間（ミリ秒）</summary>
        private static readonly int TimeoutMillis = 120 * 1000;

        /// <summary>Socketインスタンス</summary>
        private Socket _socket;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public MImapSecureClient() {
        }

        /// <summary>
        /// データの受信が可能であるか。
        /// </summary>
        /// <returns>データの受信が可能な場合は<c>true</c></returns>
        public bool CanRead() {
            // Before a connection exists, _socket is null, so the null-conditional gives null and
            // the result falls back to false.
            return (_socket?.InputStream.CanRead) ?? false;
        }

        /// <summary>
        /// データの送信が可能であるか。
        /// </summary>
        /// <returns>データの送信が可能な場合は<c>true</c></returns>
        public bool CanWrite() {
            return (_socket?.OutputStream.CanWrite) ?? false;
        }

        /// <summary>
        /// 接続処理
        /// </summary>
        /// <param name="address">IP Address.</param>
        /// <param name="port">Port No.</param>
        public Task ConnectAsync(string address, int port) {
            return TaskUtil.RunSync(() => {
                // SSLContext
                // クライアント認証した場合、サーバ処理に時間がかかる場合がある。
                SSLSocketFactory factory = MImapSslContext.Instance.GetSslSocketFactory();
                // A null factory means the client certificate context is unavailable, so this
                // fails before any socket is created.
                if (factory == null) {
                    throw new MImapCertificateException("Client certificate cannot be loaded.");
                }

                // Host情報生成
                var sockAddr = new InetSocketAddress(address, SecurePort);

                // Socket作成
                var sock = (SSLSocket) factory.CreateSocket();
                try {
                    // TimeoutMillis is 120000 ms here. It is then reused as SoTimeout, so blocking
                    // reads, including those during the handshake, give up after the same period.
                    sock.Connect(sockAddr, TimeoutMillis);
                    // 接続認証タイムアウト時間の設定
                    sock.SoTimeout = TimeoutMillis;

                    // SSLHandshake
                    SslHandshake(sock, address);
                } catch (Exception e) {
                    // A failed attempt closes and disposes its own socket and never reaches the
                    // assignment below, so _socket keeps whatever value it had before.
                    if (sock.IsConnected) {
                        sock.Close();
                    }

                    sock.Dispose();

                    // Only timeouts from Connect arrive here. A timeout during the handshake is an
                    // IOException and becomes MImapSslException inside SslHandshake.
                    if (e is SocketTimeoutException) {
                        throw new MImapTimeoutException("Connection timeout.", e);
                    }
                    // Other exceptions are rethrown unchanged, which keeps their original stack
                    // trace.
                    throw;
                }
                _socket = sock;
            });
        }

        private void SslHandshake(SSLSocket socket, string hostAddr) {
            try {
                // Starting the handshake explicitly makes certificate errors appear now, rather
                // than on the first Read or Write.
                socket.StartHandshake();
            } catch (IOException e) {
                throw new MImapSslException("SSL handshake failed.", e);
            }

            // ホスト名検証
            IHostnameVerifier verifier = HttpsURLConnection.DefaultHostnameVerifier;
            // A bare SSLSocket does not check the host name on its own, so the session's
            // certificate is matched against the given address with the platform's default
            // verifier.
            if (!verifier.Verify(hostAddr, socket.Session)) {
                throw new MImapSslException("Host is invalid.");
            }
        }

        /// <summary>
        /// 切断処理
        /// </summary>
        public Task DisconnectAsync() {
            return TaskUtil.RunSync(() => {
                // Closing does not clear _socket, so later calls still see the closed socket until
                // Dispose runs.
                _socket?.Close();
            });
        }

        /// <summary>
        /// ソケットからデータを読み込む。
        /// </summary>
        /// <param name="buffer">読み取り先のバッファ</param>
        /// <param name="offset">境界位置</param>
        /// <param name="count">コピーする大きさ</param>
        /// <returns>受信データのバイト数</returns>
        public int Read(byte[] buffer, int offset, int count) {
            if (_socket == null) {
                // Without a socket, Read returns -1, the same value a stream gives at end of data.
                return -1;
            }
            return _socket.InputStream.Read(buffer, offset, count);
        }

        /// <summary>
        /// データを書き込む。
        /// </summary>
        /// <param name="buffer">書き込むバッファ</param>
        /// <param name="offset">境界位置</param>
        /// <param name="count">書き込む大きさ</param>
        public void Write(byte[] buffer, int offset, int count) {
            if (_socket == null) {
                throw new MImapNetworkException("Write() was called before connected.");
            }
            _socket.OutputStream.Write(buffer, offset, count);
        }

        /// <summary>
        /// 終了処理 。
        /// </summary>
        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 終了処理 。
        /// </summary>
        /// <param name="disposing">Disposing</param>
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                // Clearing the field makes Read return -1 and Write throw afterwards.
                _socket?.Dispose();
                _socket = null;
            }
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~MImapSecureClient() {
            // The finalizer passes false, so it never touches the managed socket.
            Dispose(false);
        }
    }
}

/*
 * Defines the exceptions used by the IMAP protocol layer. MImapSslException,
 * MImapCertificateException and MImapTimeoutException derive from MImapNetworkException, so one
 * catch of that base type also handles SSL, certificate and timeout failures.
 * MImapUnexpectedException derives directly from Exception and is outside that group.
 */
using System;

namespace BelriVo.Core.Protocol
{
    /// <summary>
    /// IMAPアダプタク固有の例外
    /// </summary>
    public class MImapUnexpectedException : Exception
    {
        public MImapUnexpectedException() { }
        public MImapUnexpectedException(string errorText) : base(errorText) { }
    }

    /// <summary>
    /// ネットワークに関する例外
    /// ネットワーク的なエラーデータが提供された場合送出される
    /// </summary>
    public class MImapNetworkException : Exception
    {
        public MImapNetworkException() { }
        public MImapNetworkException(string message) : base(message) { }
        /// <summary>
        /// Keeps the underlying exception as InnerException so its original stack trace is not
        /// lost.
        /// </summary>
        public MImapNetworkException(string message, Exception e) : base(message, e) { }
    }

    /// <summary>
    /// SSLに関する例外
    /// SSLのハンドシェイクで失敗した場合送出される
    /// </summary>
    public class MImapSslException : MImapNetworkException
    {
        public MImapSslException() { }
        public MImapSslException(string message) : base(message) { }
        public MImapSslException(string message, Exception e) : base(message, e) { }
    }

    /// <summary>
    /// 証明書検証に関する例外
    /// 証明書検証に失敗した場合送出される
    /// </summary>
    public class MImapCertificateException : MImapNetworkException
    {
        public MImapCertificateException() { }
        /// <summary>
        /// Unlike its sibling types, this type has no constructor that takes an inner exception.
        /// </summary>
        public MImapCertificateException(string message) : base(message) { }
    }

    /// <summary>
    /// タイムアウトに関する例外
    /// タイムアウトが発生した場合送出される
    /// </summary>
    public class MImapTimeoutException : MImapNetworkException
    {
        public MImapTimeoutException() { }
        public MImapTimeoutException(string message) : base(message) { }
        public MImapTimeoutException(string message, Exception e) : base(message, e) { }
    }
}

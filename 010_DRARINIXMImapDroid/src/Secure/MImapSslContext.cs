using Javax.Net.Ssl;

namespace DRARINIX.MImap.Droid.Secure {
    /// <summary>
    /// The TLS context of the IMIMAPS connections.
    /// </summary>
    public class MImapSslContext {
        public static MImapSslContext Instance { get; } = new MImapSslContext();

        private MImapSslContext() {
        }

        /// <summary>
        /// The platform's default SSL socket factory.
        /// </summary>
        public SSLSocketFactory GetSslSocketFactory() {
            return (SSLSocketFactory) SSLSocketFactory.Default;
        }
    }
}

/*
 * Extension method that translates the app's own BelriVoSecureSocketOptions enum into MailKit's
 * SecureSocketOptions. It maps member to member by matching name.
 */
using MailKit.Security;

using BelriVo.Core.Protocol;

namespace BelriVo.Core.LibraryAdapter
{
    using SocketOptions = MailKit.Security.SecureSocketOptions;
    public static class MailKitUtils
    {

        internal static SocketOptions ConvertSecureSocketOptions(this BelriVoSecureSocketOptions options)
        {
            switch (options)
            {
                case BelriVoSecureSocketOptions.Auto:
                    return SocketOptions.Auto;

                case BelriVoSecureSocketOptions.None:
                    return SocketOptions.None;

                case BelriVoSecureSocketOptions.SslOnConnect:
                    return SocketOptions.SslOnConnect;

                case BelriVoSecureSocketOptions.StartTls:
                    return SocketOptions.StartTls;

                case BelriVoSecureSocketOptions.StartTlsWhenAvailable:
                    return SocketOptions.StartTlsWhenAvailable;

                // Any value outside the five named members, such as an out-of-range cast integer,
                // maps to Auto, the same result as Auto itself.
                default:
                    // 基本的にAutoが使用されるので、使われない可能性が高い
                    return SocketOptions.Auto;
            }
        }
    }
}

/*
 * Maps the app's secure-socket option enum onto MailKit's SecureSocketOptions, one value to one
 * value. It is written as an extension method and used when the SMTP client connects.
 */
using BelriVo.Core.Protocol;
using MailKit.Security;

namespace BelriVo.Core.LibraryAdapter.Utility
{
    public static class MailKitUtils
    {
        internal static SecureSocketOptions ConvertSecureSocketOptions(this BelriVoSecureSocketOptions options)
        {
            switch (options)
            {
                case BelriVoSecureSocketOptions.None:
                    return SecureSocketOptions.None;
                case BelriVoSecureSocketOptions.Auto:
                    return SecureSocketOptions.Auto;
                case BelriVoSecureSocketOptions.SslOnConnect:
                    return SecureSocketOptions.SslOnConnect;
                case BelriVoSecureSocketOptions.StartTls:
                    return SecureSocketOptions.StartTls;
                case BelriVoSecureSocketOptions.StartTlsWhenAvailable:
                    return SecureSocketOptions.StartTlsWhenAvailable;
                // Any value outside the five named cases, such as an integer cast to the enum,
                // falls back to Auto. Auto lets MailKit choose SSL or STARTTLS from the port.
                default:
                    return SecureSocketOptions.Auto;
            }
        }
    }
}

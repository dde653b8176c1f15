/*
 * Hands out new MailKitSmtpClient instances as IBelriVoSmtpClient, either with no arguments or
 * built on a given Stream; each call creates a fresh client.
 */
using System.IO;
using System.Net.Sockets;
using System.Security;
using MailKit.Net.Smtp;
using BelriVo.Core.Protocol;

namespace BelriVo.Core.LibraryAdapter.Protocol.Smtp
{
    [SecuritySafeCritical]
    public class MailKitSmtpFactory : IBelriVoSmtpFactory
    {
        public IBelriVoSmtpClient GetClient()
        {
            return new MailKitSmtpClient();
        }
        
        public IBelriVoSmtpClient GetClient(Stream stream)
        {
            return new MailKitSmtpClient(stream);
        }
    }
}

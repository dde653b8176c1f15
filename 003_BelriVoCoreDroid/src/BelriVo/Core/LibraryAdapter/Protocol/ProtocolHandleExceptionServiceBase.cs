/*
 * Decides whether an exception from a mail protocol session is fatal, and leaves reporting and
 * error-code mapping to subclasses. IsFatalException first unwraps an AggregateException to a
 * single inner exception. It then compares that exception's exact runtime type against a fixed
 * list of MailKit, socket and I/O exception types, and returns true or false for each one. Types
 * not on the list are treated as fatal. For ImapProtocolException, the caller-supplied message
 * text can also make the result non-fatal.
 */
using System;
using System.Net.Sockets;
using System.IO;
using System.Security;
using System.Linq;

using BelriVo.Core.Protocol;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Net.Pop3;
using MailKit.Net.Smtp;
using MailKit.Security;

namespace BelriVo.Core.LibraryAdapter.Protocol
{
    public abstract class ProtocolHandleExceptionServiceBase : IPlatformProtocolHandleExceptionService
    {
        /// <inheritdoc />
        public abstract void HandleException(IProtocolNotification notification, IAccount account, SessionType type, Exception e, TriggerType trigger, Boolean interrupt, Int64[] msgIds);

        /// <inheritdoc />
        public abstract ProtocolErrorCodes ConvertException(Exception e);

        [SecuritySafeCritical]
        public Boolean IsFatalException(IAccount account, Exception e, String message)
        {
            var inner = e;

            //AggregateException は内側の例外で判定します
            if (e is AggregateException aggregateException)
            {
                // The inner exception is chosen from InnerException, then the first of
                // InnerExceptions, then the aggregate itself, so inner is never null.
                inner = aggregateException.InnerException ?? aggregateException.InnerExceptions?.FirstOrDefault() ?? e;
            }

            // Types are compared with == on GetType, not with "is". A subclass of a listed
            // exception therefore matches no branch and falls through to the final true.
            var type = inner.GetType();

            // Authentication problems, missing messages or folders, and protocol or command errors
            // count as fatal. A lost connection or an unopened folder does not.
            if (type == typeof(ServiceNotAuthenticatedException))
            {
                return true;
            }
            if (type == typeof(ServiceNotConnectedException))
            {
                return false;
            }
            if (type == typeof(AuthenticationException))
            {
                return true;
            }
            if (type == typeof(MessageNotFoundException))
            {
                return true;
            }
            if (type == typeof(FolderNotFoundException))
            {
                return true;
            }
            if (type == typeof(FolderNotOpenException))
            {
                return false;
            }
            if (type == typeof(SmtpProtocolException))
            {
                return true;
            }
            if (type == typeof(SmtpCommandException))
            {
                return true;
            }
            if (type == typeof(Pop3ProtocolException))
            {
                return true;
            }
            if (type == typeof(Pop3CommandException))
            {
                return true;
            }
            if (type == typeof(ImapProtocolException))
            {
                // This check uses the message parameter, not inner.Message. It is a case-sensitive
                // substring match, and only this disconnection text makes an IMAP protocol error
                // non-fatal.
                if (message != null && message.Contains("The IMAP server has unexpectedly disconnected."))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            if (type == typeof(ImapCommandException))
            {
                return true;
            }
            if (type == typeof(SaslException))
            {
                return true;
            }
            if (type == typeof(CommandException))
            {
                return true;
            }
            if (type == typeof(ProtocolException))
            {
                return true;
            }
            // Socket and I/O failures are treated as transient and return false.
            if (type == typeof(SocketException))
            {
                return false;
            }
            if (type == typeof(IOException))
            {
                return false;
            }
            if (type == typeof(AggregateException))
            {
                // This checks the exception as passed in, e, rather than the unwrapped inner.
                var exception = e.InnerException;
                if (exception != null && exception.GetType() == typeof(IOException))
                {
                    return false;
                }
            }

            // Anything unmatched, including subclasses of the listed types, counts as fatal.
            return true;
        }
    }
}

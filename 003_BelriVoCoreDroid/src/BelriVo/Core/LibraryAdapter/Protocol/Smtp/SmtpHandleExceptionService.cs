/*
 * Turns exceptions raised while sending over SMTP into notifications. The result is either a
 * session interruption or a session result that carries a ProtocolErrorCodes value and the
 * affected message ids. ConvertException unwraps an AggregateException the same way the base class
 * does, then matches on the inner exception. Socket and I/O cases are decided by substrings of
 * that exception's message. Unmatched cases fall back to SEND_GENERAL.
 */
using System;
using System.Net.Sockets;
using System.IO;
using System.Linq;
using System.Security;

using BelriVo.Core.Protocol;
using MailKit;
using MailKit.Net.Smtp;
using MailKit.Security;

namespace BelriVo.Core.LibraryAdapter.Protocol.Smtp
{
    public class SmtpHandleExceptionService : ProtocolHandleExceptionServiceBase, IPlatformSmtpHandleExceptionService
    {
        private const String LOG_TAG = "SmtpHandleExceptionService";

        #region Implementation of IPlatformProtocolHandleExceptionService

        /// <inheritdoc />
        [SecuritySafeCritical]
        public override void HandleException(IProtocolNotification notification, IAccount account, SessionType type, Exception e, TriggerType trigger, Boolean interrupt, Int64[] msgIds)
        {
            // Cancellation counts as an interruption only when the caller passes interrupt as
            // true. Otherwise, or when the cancellation is wrapped in an AggregateException, it is
            // reported as a CANCEL result.
            if (e is OperationCanceledException && interrupt)
            {
                notification.OnSessionInterrupt(account, type, trigger);
                return;
            }

            var errorCode = this.ConvertException(e);

            var result = new SessionResult()
            {
                MsgIds = msgIds,
                ErrorCodes = errorCode,
            };

            notification.OnSessionResult(account, type, result, trigger);
        }

        /// <inheritdoc />
        [SecuritySafeCritical]
        public override ProtocolErrorCodes ConvertException(Exception e)
        {
            var inner = e;

            //ここで処理しないと、switch文でAggregateExceptionがcaseに入ってしまいます
            if (e is AggregateException aggregateException)
            {
                inner = aggregateException.InnerException ?? aggregateException.InnerExceptions?.FirstOrDefault() ?? e;
            }

            var message = inner.Message;

            switch (inner)
            {
                // These cases use pattern matching, so subclasses also match. This differs from
                // the exact-type checks in IsFatalException.
                case AuthenticationException _:
                    return ProtocolErrorCodes.SEND_IMAP_AUTH_USER_PW_ERROR;
                // The match is a case-sensitive substring check. A socket error with any other
                // text breaks out to SEND_GENERAL.
                case SocketException socketException:
                    if (message != null && message.Contains("Could not resolve host"))
                    {
                        return ProtocolErrorCodes.SEND_DNS;
                    }
                    else if (message != null && message.Contains("Network is unreachable"))
                    {
                        return ProtocolErrorCodes.SEND_TCPIP_OTHER;
                    }
                    break;
                // Only this exact write-failure text maps to SEND_TCPIP_OTHER; other I/O errors
                // become SEND_GENERAL.
                case IOException ioException:
                    if (message != null && message.Contains("Unable to write data to the transport connection: Network subsystem is down."))
                    {
                        return ProtocolErrorCodes.SEND_TCPIP_OTHER;
                    }
                    break;
                // TaskCanceledException derives from OperationCanceledException, so it also maps
                // to CANCEL.
                case OperationCanceledException _:
                    return ProtocolErrorCodes.CANCEL;
            }

            return ProtocolErrorCodes.SEND_GENERAL;
        }

        #endregion Implementation of IPlatformProtocolHandleExceptionService
    }
}

/*
 * Turns exceptions from an SMTP session into ProtocolErrorCodes and reports them through the
 * notification as a session result, together with the affected message ids. A cancellation during
 * an interrupt is reported as an interruption instead. Classification unwraps one level of
 * AggregateException, then matches on exception type and, for socket and I/O errors, on text in
 * the message.
 */
using BelriVo.Core.Protocol;

using MailKit.Security;
using System;
using System.Linq;
using System.Net.Sockets;
using System.Security;

namespace BelriVo.Core.LibraryAdapter.Protocol.Smtp
{
    public class SmtpHandleExceptionService : ProtocolHandleExceptionServiceBase, IPlatformSmtpHandleExceptionService
    {
        private const string LOG_TAG = "SmtpHandleExceptionService";

        /// <summary>
        /// Handle exception.
        /// </summary>
        /// <param name="notification">Notification.</param>
        /// <param name="account">Account.</param>
        /// <param name="type">Session type.</param>
        /// <param name="e">Exception.</param>
        /// <param name="trigger">Trigger type.</param>
        /// <param name="interrupt">Interrupt flag.</param>
        /// <param name="msgIds">MessageIDs.</param>
        [System.Security.SecuritySafeCritical]
        public override void HandleException(IProtocolNotification notification,
            IAccount account, SessionType type,
            Exception e, TriggerType trigger, bool interrupt, long[] msgIds)
        {
            // A cancellation without the interrupt flag goes through ConvertException instead and
            // is reported as UserCancel.
            if (e is OperationCanceledException && interrupt)
            {
                notification.OnSessionInterrupt(account, type, trigger);
                return;
            }

            var code = ConvertException(e);
            var result = new SessionResult
            {
                MsgIds = msgIds,
                ErrorCodes = code
            };

            notification.OnSessionResult(account, type, result, trigger);
        }

        /// <summary>
        /// Convert Exception to ErrorCodes.
        /// https://github.com/jstedfast/MailKit/blob/master/FAQ.md#smtp-errors
        /// </summary>
        /// <param name="e">Exception</param>
        /// <returns>Error code</returns>
        [System.Security.SecuritySafeCritical]
        public override ProtocolErrorCodes ConvertException(Exception e)
        {
            Exception execption = e;
            // Only one level is unwrapped: InnerException first, else the first of
            // InnerExceptions, else the aggregate itself. An aggregate wrapping another aggregate
            // therefore ends up as UnknownError.
            if (e is AggregateException aggregateException)
            {
                var innerException = aggregateException.InnerException ?? aggregateException.InnerExceptions?.FirstOrDefault();

                // If the wrapped lower exception is null, set the outer exception.
                if (innerException == null)
                {
                    innerException = e;
                }

                execption = innerException;
            }

            string message = execption.Message;

            if (execption is AuthenticationException)
            {
                // 認証エラー
                return ProtocolErrorCodes.SmtpConnectAuth;
            }
            else if (execption is SocketException)
            {
                // Socket errors are told apart by substring of their message. For example, an
                // AggregateException wrapping a SocketException whose message contains Could not
                // resolve host yields SocketError1.
                if (message?.Contains("Could not resolve host") == true)
                {
                    // 接続サーバのアドレス間違い
                    return ProtocolErrorCodes.SocketError1;
                }
                else if (message?.Contains("Network is unreachable") == true)
                {
                    // ネットワーク接続OFF
                    return ProtocolErrorCodes.SocketError202;
                }
            }
            else if (execption is System.IO.IOException)
            {
                // Only this exact text marks an I/O error as network-off; any other I/O message
                // falls through.
                if (message?.Contains("Unable to write data to the transport connection: Network subsystem is down.") == true)
                {
                    // ネットワーク接続OFF
                    return ProtocolErrorCodes.SocketError202;
                }
            }
            else if (execption is OperationCanceledException)
            {
                // キャンセル時の処理
                return ProtocolErrorCodes.UserCancel;
            }
            else
            {
                // 未知のエラー
                return ProtocolErrorCodes.UnknownError;
            }

            // Reached by socket and I/O errors whose message matches none of the texts above,
            // including a null message.
            return ProtocolErrorCodes.UnknownError;
        }
    }
}

/*
 * Turns a failed IMAP session into a notification. When a cancellation arrives while an interrupt
 * was requested, the interrupt sequence starts. Any other exception is mapped to a
 * ProtocolErrorCodes value and sent with the message IDs as a session result. ConvertException
 * unwraps one AggregateException level and then picks a code by the exception's runtime type, and
 * for several types also by substrings of its message text. A cancellation with no interrupt
 * request, or one wrapped in an AggregateException, is not treated as an interrupt and ends up as
 * the timeout code.
 */
using BelriVo.Core.Protocol;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Net.Smtp;
using MailKit.Security;
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Security;

namespace BelriVo.Core.LibraryAdapter.Protocol.Imap4
{
    /// <summary>
    /// MailKitを使用した例外処理のサービス
    /// </summary>
    public class ImapHandleExceptionService : ProtocolHandleExceptionServiceBase, IPlatformImapHandleExceptionService
    {
        /// <summary>
        /// 例外時の処理
        /// </summary>
        /// <param name="notification">通知先</param>
        /// <param name="account">アカウント名</param>
        /// <param name="type">セッションタイプ</param>
        /// <param name="e">例外</param>
        /// <param name="trigger">トリガー</param>
        /// <param name="interrupt">中断</param>
        /// <param name="msgIds">出力対象</param>
        [SecuritySafeCritical]
        public override void HandleException(IProtocolNotification notification, IAccount account, SessionType type, Exception e, TriggerType trigger, bool interrupt, long[] msgIds)
        {
            // 中断による例外キャンセルの場合
            if (e is OperationCanceledException && interrupt)
            {
                // 中断シーケンスの開始
                notification.OnSessionInterrupt(account, type, trigger);
            }
            // 処理が完了した場合
            else
            {
                // 各プロトコルの例外をエラーコードへ変換
                ProtocolErrorCodes errorCodes = ConvertException(e);

                // 通知の内容を構成する
                var result = new SessionResult()
                {
                    MsgIds = msgIds,
                    ErrorCodes = errorCodes,
                };

                // 通知先へ通知
                notification.OnSessionResult(account, type, result, trigger: trigger);
            }
        }

        /// <summary>
        /// 例外のコンバートサービス.
        /// </summary>
        /// <param name="e">入力する例外データ.</param>
        /// <returns>出力結果のエラーコード.</returns>
        [SecuritySafeCritical]
        public override ProtocolErrorCodes ConvertException(Exception e)
        {
            // Only one level is unwrapped. The single InnerException is preferred, then the first
            // of InnerExceptions, and the aggregate itself is kept when both are empty. An
            // aggregate holding another aggregate therefore matches no case and lands on the
            // general code.
            Exception innerException = e;
            if (e is AggregateException aggregateException)
            {
                innerException = aggregateException.InnerException ?? aggregateException.InnerExceptions?.FirstOrDefault() ?? e;
            }

            // The message feeds the substring checks below. The null-conditional call with '==
            // true' makes a null message count as no match, which falls through to the general
            // code.
            string message = innerException.Message;
            // The first matching case decides. A case that breaks without returning leaves the
            // switch and does not try later cases.
            switch (innerException)
            {
                case MailKit.Security.AuthenticationException _:
                    {
                        // 認証エラー
                        return ProtocolErrorCodes.RECEIVE_IMAP_AUTH_USER_PW_ERROR;
                    }
                case SocketException _:
                    {
                        // Example: an AggregateException whose inner SocketException says "Could
                        // not resolve host" is unwrapped above, matched here, and returns
                        // RECEIVE_DNS. A SocketException with any other text breaks out to
                        // RECEIVE_GENERAL.
                        if (message?.Contains("Could not resolve host") == true)
                        {
                            return ProtocolErrorCodes.RECEIVE_DNS;
                        }
                        else if (message?.Contains("Network is unreachable") == true)
                        {
                            return ProtocolErrorCodes.RECEIVE_TCPIP_OTHER;
                        }
                        break;
                    }
                case IOException _:
                    {
                        // The whole sentence must appear verbatim. A differently worded write or
                        // read failure is reported as RECEIVE_GENERAL.
                        if (message?.Contains("Unable to write data to the transport connection: Network subsystem is down.") == true)
                        {
                            return ProtocolErrorCodes.RECEIVE_TCPIP_OTHER;
                        }
                        break;
                    }
                // HandleException routes a cancellation here when no interrupt was requested.
                // Derived cancellation types such as TaskCanceledException are caught too, and all
                // of them are reported as a timeout.
                case OperationCanceledException _:
                    {
                        return ProtocolErrorCodes.RECEIVE_TCPIP_TIMEOUT;
                    }
                case ImapCommandException _:
                    {
                        // Matches the server status word as it appears in single quotes in the
                        // message. The checks run BAD, BYE, NO in that order and the first hit
                        // wins; text with none of them falls to the general code.
                        if (message?.Contains("'BAD'") == true)
                        {
                            return ProtocolErrorCodes.RECEIVE_IMAP_RESPONSE_BAD;
                        }
                        else if (message?.Contains("'BYE'") == true)
                        {
                            return ProtocolErrorCodes.RECEIVE_IMAP_RESPONSE_BYE;
                        }
                        else if (message?.Contains("'NO'") == true)
                        {
                            return ProtocolErrorCodes.RECEIVE_IMAP_RESPONSE_NO;
                        }
                        break;
                    }
                case ServiceNotConnectedException _:
                    {
                        return ProtocolErrorCodes.RECEIVE_TCPIP_OTHER;
                    }
                case ImapProtocolException _:
                    {
                        if (message?.Contains("The IMAP server has unexpectedly disconnected.") == true)
                        {
                            return ProtocolErrorCodes.RECEIVE_TCPIP_OTHER;
                        }
                        break;
                    }
            }

            // Fallback for exception types no case matches, and for matched types whose message
            // held none of the expected texts.
            return ProtocolErrorCodes.RECEIVE_GENERAL;
        }
    }
}

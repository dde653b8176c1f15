using System;
using System.IO;
using System.Linq;
using BelriVo.Core.LibraryAdapter;
using BelriVo.Core.Protocol;
using BelriVo.Core.Protocol.MImap;
using System.Net.Sockets;
using System.Security;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Net.Pop3;
using MailKit.Net.Smtp;
using MailKit.Security;

namespace BelriVo.Core.LibraryAdapter.Protocol
{
    public abstract class ProtocolHandleExceptionServiceBase :IPlatformProtocolHandleExceptionService
    {
        /// <summary>
        /// Subclasses receive the session, trigger and message IDs and decide how to react to the
        /// failure.
        /// </summary>
        public abstract void HandleException(
            IProtocolNotification notification,
            IAccount account,
            SessionType type,
            Exception e,
            TriggerType trigger,
            bool interrupt,
            long[] msgIds);

        public abstract ProtocolErrorCodes ConvertException(Exception e);

        /// <summary>
        /// Returns true for errors the caller treats as fatal to the session, and false for
        /// transient or network errors. Types are compared exactly, so a subclass of a listed
        /// exception does not match and falls through to true.
        /// </summary>
        [SecuritySafeCritical]
        public bool IsFatalException(IAccount account, Exception e, string message)
        {
            Exception givenException = e;

            // AggregateExceptionの場合は内部の例外を取り出す
            if (e is AggregateException aggregateException)
            {
                // Uses the first inner exception. Any later inner exceptions are not looked at.
                givenException = aggregateException.InnerException ?? aggregateException.InnerExceptions?.FirstOrDefault() ?? e;
            }

            var exceptionType = givenException.GetType();


            if (exceptionType == typeof(ServiceNotAuthenticatedException))
            {
                //以下の問題は、新規ログイン時なので認証処理を再実行して正常に戻る場合がほとんど
	            //例外ポイント : Account.cs : Account.StoreTransportWithAccountAsync
				//メッセージ   : MailKit.ServiceNotAuthenticatedException: Please authenticate first.
                return true;
            }

            if (exceptionType == typeof(ServiceNotConnectedException))
            {
                //MailKitの設計上起こりうる想定されていないケース
                //例外ポイント : Account.cs
                //メッセージ   : MailKit.ServiceNotConnectedException: An existing connection was forcibly closed by the remote host.
                return false;
            }

            if (exceptionType == typeof(AuthenticationException))
            {
                //以下は、ログイン認証画面に移動させるべき例外
                //IMAP認証エラー
                //Exception : MailKit.Security.AuthenticationException: 
                //Invalid user name or password.\n\nPlease log-in via your web browser and then try again.

                //POP3認証エラー
                //Exception : MailKit.Security.AuthenticationException: Invalid User or Password
                return true;
            }

            if (exceptionType == typeof(MessageNotFoundException))
            {
                //以下の問題は、メールの同期中に(サーバサイドでの)メールの削除によって起こる想定外の
                //状態。位置タイミング制御で解消できるのでこれで再計画処理がされることが望ましい
                //例外ポイント : MessageListSynchronizer.cs : SynchronizeFlagsAsync

                //Exception : System.AggregateException: MailKit.MessageNotFoundException: No such message with UID: 2466

                //UIDの2496 のメールを削除して試したが、GetFolderAsyncでFolderがFetching状態のまま
                //変化がなかったが、ログインし直すと問題が解決された
                return true;
            }

            if (exceptionType == typeof(FolderNotFoundException))
            {
                //以下の問題は、タイミング考慮案件だが、全同期を行わないことには回避できない
                //現在は、新規アカウント追加で新規にプロトコルが開始された時に起こりうる
                //以下のコードで明示的に再計画がなされないため、明示的に全同期かを行っている
                //例外ポイント : Account.cs : MigrateFolderIdAsync()
                return true;
            }

            if (exceptionType == typeof(FolderNotOpenException))
            {
                //以下の問題はMailKitとしては途中異常によって想定されている不整合
                //対処しないといけないケースと、しなくていいケース二つありえる
                //(プロトコルの状態は不整合になったが、ウィンドウ移動等で戻せる)
                //いずれの場合にも解消するには一度アカウントを開き直すしかない
                //例外ポイント : MessageListSynchronizer.cs : SynchronizeFlagsAsync

                //Exception : System.AggregateException: MailKit.FolderNotOpenException: The ImapFolder in FolderAccess.ReadWrite is no longer open.


                //処理が続けられないので例外を投げて、そしてアプリが落ちない上位で処理させるのでビジーは解けるはず
                return false;
            }
            // SMTP, POP3 and IMAP protocol and command failures are all fatal.
            if (exceptionType == typeof(SmtpProtocolException))
            {
                return true;
            }
            if (exceptionType == typeof(SmtpCommandException))
            {
                return true;
            }
            if (exceptionType == typeof(Pop3ProtocolException))
            {
                return true;
            }
            if (exceptionType == typeof(Pop3CommandException))
            {
                return true;
            }
            if (exceptionType == typeof(ImapProtocolException))
            {
                // The match depends on MailKit's English message text. The message parameter is
                // checked, not givenException.Message.
                if (message != null && message.Contains("The IMAP server has unexpectedly disconnected."))
                {
                    //切断の原因は、BODYSTRUCTUREの解析に失敗しているためなので通信内容の見直しも含め対処が必要
                    //例外ポイント : MessageListSynchronizer.cs : GetBodyStructureAsync
                    //Exception : MailKit.Net.Imap.ImapProtocolException: The IMAP server has unexpectedly disconnected
                    return false;
                }

                return true;
            }
            if (exceptionType == typeof(ImapCommandException))
            {
                return true;
            }
            if (exceptionType == typeof(SaslException))
            {
                return true;
            }
            if (exceptionType == typeof(CommandException))
            {
                return true;
            }
            if (exceptionType == typeof(MailKit.ProtocolException))
            {
                return true;
            }
            // Every SocketException returns false. The message checks only mark the known cases.
            if (exceptionType == typeof(SocketException))
            {
                if (message != null && message.Contains("Could not resolve host"))
                {
                    // 疎通エラー対応
                    // エラー発生した場合は、特に再接続せずそのまま終了させる
                    return false;
                }

                if (message != null && message.Contains("Network is unreachable"))
                {
                    // 疎通エラー対応
                    // Wifi切断時の例外のため
                    return false;
                }

                return false;
            }
            // Every IOException returns false, whether or not the message matches.
            if (exceptionType == typeof(IOException))
            {
                if(message != null && message.Contains("Unable to write data to the transport connection: Network subsystem is down."))
                {
                    // アプリケーションのネットワーク通信を遮断した際に発生する例外になるため、
                    // 再接続するとアプリケーションの遮断解除を解除した際に即時再接続できるようになる
                    return false;
                }
                return false;
            }
            // Only reached when an AggregateException had no inner exceptions, since otherwise it
            // was unwrapped above.
            if (exceptionType == typeof(AggregateException))
            {
                // 以下の状況で想定外のAggregateExceptionが発生します.
                // ・遮断状態の時に新規アカウント追加
                // ・アプリ閉じた状態で遮断し、通知から開く
                // ・メール送信
                //System.AggregateException: Exception of type 'System.AggregateException' was thrown.---> System.IO.IOException: Unable to write data to the transport connection: Network subsystem is down.
                //   at System.Net.Sockets.NetworkStream.Write (System.Byte[] buffer, System.Int32 offset, System.Int32 size) [0x00028] in <616455c411ba428899dfcc5bf338024d>:0
                //   at System.IO.BufferedStream.FlushWrite () [0x00066] in <616455c411ba428899dfcc5bf338024d> :0
                //   at System.IO.BufferedStream.Flush () [0x00000] in <616455c411ba428899dfcc5bf338024d>:0
                //   at System.IO.BufferedStream.Dispose (System.Boolean disposing) [0x00017] in <616455c411ba428899dfcc5bf338024d>:0
                //   at System.IO.Stream.Close () [0x00000] in <616455c411ba428899dfcc5bf338024d>:0
                //   at MimeKit.MimeMessage.WriteTo (MimeKit.FormatOptions options, System.IO.Stream stream, System.Boolean contentOnly, System.Threading.CancellationToken cancellationToken) [0x00178]
                //   at MailKit.Net.Imap.ImapClient.AppendAsync (MailKit.FormatOptions options, System.String mailboxName, MailKit.MessageFlags flags, System.Nullable`1[T] internalDate, System.IO.Stream stream, System.Nullable`1[T] annotations, System.Threading.CancellationToken cancellationToken, MailKit.ITransferProgress progress) [0x00075] in <d11cbc2731aa468f82ef74bd357b8474>:0
                //---End of stack trace from previous location where exception was thrown ---
                //   at System.Threading.Tasks.Task.ThrowIfExceptional(Boolean includeTaskCanceledExceptions) [0x00069] in <616455c411ba428899dfcc5bf338024d>:0
                if (e.InnerException?.GetType() == typeof(IOException))
                {
                    // アプリケーションのネットワーク通信を遮断した際に発生する例外になるため、
                    // 再接続するとアプリケーションの遮断解除を解除した際に即時再接続できるようになる
                    return false;
                }
            }

            // Anything not listed above, including subclasses of the listed types, is treated as
            // fatal.
            return true;
        }
    }
}

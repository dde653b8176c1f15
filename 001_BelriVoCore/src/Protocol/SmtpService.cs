/*
 * Sends messages over SMTP for an account. A client is built from the injected factory, then
 * connected and authenticated with connection info built from the account. Each message is sent in
 * order on that one connection, and the client is then disconnected. SendMessagesAsync wraps this
 * in session notifications, reporting a SessionResult on success and routing any exception to the
 * IPlatformSmtpHandleExceptionService from the container.
 */
using BelriVo.Core.Common.Protocol.Smtp;
using BelriVo.Core.Common.Protocol.Smtp.Interfaces;
using BelriVo.Core.DataStore;
using BelriVo.Core.Data;

using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BelriVo.Core.Dependency;
using Unity;

namespace BelriVo.Core.Protocol
{
    public class SmtpService : IPlatformSmtpService
    {
        private const string LOG_TAG = "SMTP";

        /// <summary>
        /// Taken from the container by the public constructor, or passed in directly by the
        /// internal one.
        /// </summary>
        private IBelriVoSmtpFactory Factory { get; }

        /// プロトコルログを使用する場合はtrue
        public bool UseProtocolLog { get; set; }

        public SmtpService()
        {
            Factory = DependencyManager.Instance.Container.Resolve<IBelriVoSmtpFactory>();
        }

        internal SmtpService(IBelriVoSmtpFactory factory)
        {
            Factory = factory;
        }

        /// <summary>
        /// When UseProtocolLog is set, the client is created over a SeparateTextStream that splits
        /// on CRLF; otherwise the factory's default client is used. The returned client is already
        /// connected and authenticated, and the caller must disconnect it.
        /// </summary>
        internal virtual IBelriVoSmtpClient Connect(IAccount account,CancellationToken cancellationToken = default(CancellationToken))
        {
            IBelriVoSmtpClient client;

            if (UseProtocolLog)
            {
                var separateStream = new SeparateTextStream("\r\n");
                separateStream.Handler += (separatedText) =>
                {
                };

                client = Factory.GetClient(separateStream);
            }
            else
            {
                client = Factory.GetClient();
            }

            Connect(client, SmtpConnectionInfoFactory.NewInstance(account), cancellationToken);

            return client;
        }

        public static void Connect(
            IBelriVoSmtpClient client,
            IBelriVoSmtpConnectionInfo info,
            CancellationToken cancellationToken = default)
        {
            try
            {
                info.Connect(client, cancellationToken);

                // XOAUTH2 is removed from the client's mechanisms before authenticating, so it is
                // never chosen for this connection.
                client.AuthenticationMechanisms.Remove("XOAUTH2");
                info.Authenticate(client, cancellationToken);
            }
            catch (System.Exception)
            {
                // On any failure in connect or authenticate, the client is disconnected and
                // disposed before rethrowing, so callers never receive a half-open client.
                client.Disconnect(true, cancellationToken);
                client.Dispose();

                throw;
            }
        }

        public async Task SendMessagesAsync(IProtocolNotification notification, CommonDataStore dataStore, IAccount account, IList<IMessage> messages,
            SessionType sessionType, TriggerType trigger, ICancelInfo cancelInfo)
        {
            try
            {
                notification.OnSessionStart(account, sessionType, trigger);

                // An exception from any message ends the whole batch. The outcome then goes
                // through the catch block instead of OnSessionResult.
                var result = await SendMessagesInternalAsync(account, messages, cancelInfo.CancellationToken);

                // Every message id is reported with one shared error code, which is OK when all
                // sends completed.
                var sessionResult = new SessionResult
                                     {
                                         MsgIds = messages.Select(m => m.MessageId).ToArray(),
                                         ErrorCodes = result
                                     };

                notification.OnSessionResult(account, sessionType, sessionResult, trigger);
            }
            catch (System.Exception e)
            {
                DependencyManager.Instance.Container.Resolve<IPlatformSmtpHandleExceptionService>().HandleException(notification, account, sessionType, e, trigger, cancelInfo.Interrupted, messages.Select(m => m.MessageId).ToArray());
            }
        }

        internal Task<ProtocolErrorCodes> SendMessagesInternalAsync(IAccount account, IList<IMessage> messages, CancellationToken cancellationToken)
        {
            // Connect and Send are called synchronously, so the whole exchange runs on a pool
            // thread.
            return Task.Run(() => {
                var smtpClient = Connect(account, cancellationToken);

                try
                {
                    foreach (var message in messages)
                    {
                        smtpClient.Send(message, cancellationToken);
                    }
                    return ProtocolErrorCodes.OK;
                }
                finally
                {
                    // Disconnects whether sending finished or threw, and an exception from Send
                    // still propagates to SendMessagesAsync.
                    smtpClient.Disconnect(true, cancellationToken);
                }
            });
        }
    }
}

/*
 * Builds and sends junk-mail reports for an IMAP account. ReportJunkMessages returns a task that
 * loads the chosen messages and turns each into a forward-style body. Each body goes into a new
 * plain-text UTF-8 message addressed to a fixed report address. All the reports are then sent
 * through the platform SMTP service in one call. If no id matches a stored message, the task
 * reports FAILED_TO_REPORT_JUNK_MESSAGE through the session notification and sends nothing.
 */
using BelriVo.Core.Common.MailComposer;
using BelriVo.Core.DataStore;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace BelriVo.Core.Protocol
{
    public class DrarinixImap4Tasks : Imap4Tasks
    {
        public override ProtocolTask ReportJunkMessages(IAccount account, long[] messageIds, TriggerType trigger)
        {
            return new ReportJunkMessagesTask(account, messageIds, trigger);
        }

        internal class ReportJunkMessagesTask : ImapTask
        {
            private long[] _messageIds { get; }
            private static readonly string SPAM_MAIL_SERVER_ADDRESS = "junk-report@mail-service.example";

            private CommonDataStore _dataStore;

            /// <summary>
            /// When no store is passed, a new CommonDataStore is made, and that one store is used
            /// for loading, building and sending.
            /// </summary>
            internal ReportJunkMessagesTask(IAccount account, long[] messageIds, TriggerType trigger, CommonDataStore dataStore = null)
            :
            base(account, SessionType.ReportJunkMail, trigger)
            {
                _messageIds = messageIds;
                _dataStore = dataStore ?? new CommonDataStore();
            }

            internal ReportJunkMessagesTask(IAccount account, long[] messageIds)
                : this(account, messageIds, TriggerType.None)
            {
            }

            public async override Task ExecuteAsyncImpl()
            {
                // Collects the observable into a list synchronously, so every matching message is
                // in hand before any network work; ids with no stored message add nothing.
                List<IMessage> spamMessage = _dataStore.GetMessageRx(_messageIds).ToEnumerable().ToList();
                if (!spamMessage.Any())
                {
                    // An empty result, from an empty id array or from unknown ids, ends the task
                    // with a failure notice and opens no SMTP session.
                    NotifyReportJunkMessageFailed();
                    return;
                }
                IPlatformSmtpService smtpService = NewSmtpService();
                string distinationAddress = SPAM_MAIL_SERVER_ADDRESS;
                List<IMessage> spamMails = new List<IMessage>();
                foreach (IMessage sSpamMessage in spamMessage)
                {
                    // Each message is loaded again through ComposerMessageHolder, because the
                    // forward body is built from that holder.
                    ComposerMessageHolder messageHolder = new ComposerMessageHolder(sSpamMessage.MessageId);
                    await messageHolder.GetMessageAsync(_dataStore);
                    string mailBody = await UI.Utility.MessageUtility.GetForwardMessageBody(messageHolder);
                    spamMails.Add(CreateReportMessage(mailBody,  distinationAddress, Account, sSpamMessage));
                }
                // All reports are sent in one call after the loop, so nothing goes out if building
                // any report throws; the task itself is passed along with Notification and
                // Trigger.
                await smtpService.SendMessagesAsync(Notification, _dataStore, Account, spamMails, SessionType.ReportJunkMail, Trigger, this);
            }
            /// <summary>
            /// 利用者によって選択されるメールの情報から迷惑メール報告メールを作成する
            /// </summary>
            /// <param name="bodyMessage">本文</param>
            /// <param name="toAddress">受信者アドレス</param>
            /// <param name="account">操作中アカウント</param>
            /// <param name="message">迷惑メールに報告するメールの情報</param>
            /// <returns>作成メールの情報</returns>
            public IMessage CreateReportMessage(string bodyMessage, string toAddress, IAccount account, IMessage message)
            {
                IMessageBuilder builder = _dataStore.GetMessageBuilder(account);

                builder.From(GetAddress(AddressType.From, account.MailAddress));
                builder.AddTo(GetAddress(AddressType.Tos, toAddress));
                // The size is counted in UTF-8 bytes, not characters: a body of one kana is 3
                // bytes, so BodySize is 3.
                byte[] bodyByteData = System.Text.Encoding.UTF8.GetBytes(bodyMessage ?? "");
                builder.BodyData(bodyMessage)
                    .BodyEncoding(TransferEncoding.Eight)
                    .Charset(Charset.Utf8)
                    .ContentType(ContentType.TextPlain)
                    .BodyLocation(System.Text.Encoding.UTF8.GetBytes(""))
                    .BodyOriginalData(bodyByteData)
                    .BodySize(bodyByteData.Length)
                    .IsBodyBroken(false)
                    .IsBodyBrokenTail(false)
                    .IsBodyReceived(true)
                    .IsNewArrival(false)
                    .IsRemoved(false)
                    .Read(true);

                // Only attachments already received are copied into the report, and ones not yet
                // downloaded are left out.
                foreach (IAttachment attachment in message.Attachment)
                {
                    if (attachment.IsReceived)
                    {
                        builder.AddAttachment(attachment);
                    }
                }                

                builder.Status(MessageStatus.None);
                // Links the report to the original message through its id.
                builder.ReferMessageId(message.MessageId);
                return builder.Build();
            }
            private static IAddress GetAddress(AddressType addressType, string address)
            {
                return new MailAddressBuilder()
                    .AddressType(addressType)
                    .Address(address)
                    .DisplayName(null).Build();
            }
            private void NotifyReportJunkMessageFailed()
            {
                SessionResult sessionResult = new SessionResult();
                sessionResult.ErrorCodes = ProtocolErrorCodes.FAILED_TO_REPORT_JUNK_MESSAGE;
                Notification.OnSessionResult(Account, SessionType.ReportJunkMail, sessionResult, Trigger);
            }
        }
    }
}

using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;
using MailKit;
using MimeKit;
using System;
using System.Collections.Generic;
using System.Linq;
using ContentType = BelriVo.Core.DataStore.ContentType;

namespace BelriVo.Core.LibraryAdapter.Protocol.Imap4
{
    /// <summary>
    /// MailKitのメッセージ概要.
    /// Only the items fetched are filled; the others stay null or default.
    /// </summary>
    public class MailKitMessageSummary : IBelriVoMessageSummary
    {
        public DateTimeOffset Date { get; }
        public DateTimeOffset? InternalDate { get; }
        public string Subject { get; }
        public IAddress From { get; }
        public IAddress ReplyTo { get; }
        public AddressList To { get; }
        public AddressList Cc { get; }
        public AddressList Bcc { get; }
        public string HeaderMessageId { get; }
        public string HeaderInReplyTo { get; }
        public IList<string> HeaderReferences { get; }
        public bool Flag { get; }
        public MessageStatus Status { get; }
        public bool Read { get; }
        public bool IsRemoved { get; }
        public long Uid { get; }
        public ContentType ContentType { get; }
        public IList<IBelriVoAttachment> Attachments { get; }
        public object Native { get; }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="summary">MailKitのメッセージ概要.</param>
        public MailKitMessageSummary(IMessageSummary summary)
        {
            var envelope = summary.Envelope;
            var flags = summary.Flags ?? MessageFlags.None;

            Date = envelope?.Date ?? default(DateTimeOffset);
            InternalDate = summary.InternalDate;
            Subject = envelope?.Subject;
            From = ConvertAddresses(envelope?.From, AddressType.FROM).FirstOrDefault();
            ReplyTo = ConvertAddresses(envelope?.ReplyTo, AddressType.REPLY_TO).FirstOrDefault();
            To = ConvertAddressList(envelope?.To, AddressType.TO);
            Cc = ConvertAddressList(envelope?.Cc, AddressType.CC);
            Bcc = ConvertAddressList(envelope?.Bcc, AddressType.BCC);
            HeaderMessageId = envelope?.MessageId;
            HeaderInReplyTo = envelope?.InReplyTo;
            HeaderReferences = summary.References?.ToList();
            Flag = flags.HasFlag(MessageFlags.Flagged);
            Status = flags.HasFlag(MessageFlags.Answered) ? MessageStatus.REPLY : MessageStatus.NORMAL;
            Read = flags.HasFlag(MessageFlags.Seen);
            IsRemoved = flags.HasFlag(MessageFlags.Deleted);
            Uid = summary.UniqueId.Id;
            ContentType = summary.HtmlBody != null ? ContentType.TEXT_HTML : ContentType.TEXT_PLAIN;
            Attachments = summary.Attachments
                .Select(part => (IBelriVoAttachment)new MailKitAttachment(summary.UniqueId, part)).ToList();
            Native = summary;
        }

        private static IEnumerable<IAddress> ConvertAddresses(InternetAddressList list, AddressType type)
        {
            if (list == null)
            {
                return Enumerable.Empty<IAddress>();
            }

            return list.Mailboxes.Select(mailbox => new MailAddressBuilder()
                .AddressType(type)
                .Address(mailbox.Address)
                .DisplayName(mailbox.Name)
                .Build()).ToList();
        }

        private static AddressList ConvertAddressList(InternetAddressList list, AddressType type)
        {
            return new AddressList(ConvertAddresses(list, type).Select(address => address.ToAddressData()).ToList());
        }
    }
}

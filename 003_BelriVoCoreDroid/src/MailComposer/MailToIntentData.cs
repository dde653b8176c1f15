/*
 * Holds the recipients, subject, body and attachments gathered for a new mail and turns them into
 * a composer message holder. Callers append with the Add methods, read through properties that
 * hand out copies, and finally call ToMessageHolder, which builds the message from the stored
 * lists.
 */
#nullable enable
using System.Collections.Generic;
using Android.Net;
using BelriVo.Core.Common.MailComposer;
using BelriVo.Core.DataStore;
using static BelriVo.Core.Common.MailComposer.IMailToIntentData;

namespace BelriVo.Core.Droid.MailComposer
{
    public class MailToIntentData : IMailToIntentData
    {
        List<string> _toAddresses = new();
        List<string> _ccAddresses = new();
        List<string> _bccAddresses = new();
        List<Uri> _attachments = new();

        /// <summary>
        /// Each read returns a fresh copy, so changes made by the caller never reach the stored
        /// list; entries are added only through AddToAddress and its sibling methods.
        /// </summary>
        public List<string> ToAddresses => new(_toAddresses);

        public List<string> CcAddresses => new(_ccAddresses);

        public List<string> BccAddresses => new(_bccAddresses);

        public List<Uri> Attachments => new(_attachments);

        public string? Subject { get; set; }

        public string? Body { get; set; }

        public string? MimeType { get; set; }

        public ParseInfo? ParseInfo { get; set; }

        public int AccountId { get; set; }

        public MailToIntentData()
        {
        }

        public MailToIntentData(ParseInfo parseInfo)
        {
            ParseInfo = parseInfo;
        }

        /// <summary>
        /// Appends in order without removing duplicates, so an address added twice appears twice.
        /// </summary>
        public void AddToAddress(IEnumerable<string> toAddresses)
        {
            _toAddresses.AddRange(toAddresses);
        }

        public void AddCcAddress(IEnumerable<string> ccAddresses)
        {
            _ccAddresses.AddRange(ccAddresses);
        }

        public void AddBccAddress(IEnumerable<string> bccAddresses)
        {
            _bccAddresses.AddRange(bccAddresses);
        }

        public void AddAttachments(IEnumerable<Uri> attachments)
        {
            _attachments.AddRange(attachments);
        }

        /// <summary>
        /// Concatenates To, then Cc, then Bcc; for example To [a], Cc [b] and Bcc [c, a] give [a,
        /// b, c, a].
        /// </summary>
        public List<string> AllAddresses()
        {
            List<string> addresses = new();
            addresses.AddRange(_toAddresses);
            addresses.AddRange(_ccAddresses);
            addresses.AddRange(_bccAddresses);
            return addresses;
        }

        /// <summary>
        /// 新規メールなので AccountId は 0 です
        /// </summary>
        /// <returns></returns>
        [System.Security.SecuritySafeCritical]
        public virtual IComposerMessageHolder ToMessageHolder()
        {
            // A null Subject or Body becomes an empty string, and AccountId is not read here. The
            // stored attachment list itself is handed to the holder.
            IAccount fromAccount = new AccountBuilder().Build();
            var builder = new LocalMessageBuilder(fromAccount);

            AddAddresses(builder, _toAddresses, AddressType.TO, (messageBuilder, address) => messageBuilder.AddTo(address));
            AddAddresses(builder, _ccAddresses, AddressType.CC, (messageBuilder, address) => messageBuilder.AddCc(address));
            AddAddresses(builder, _bccAddresses, AddressType.BCC, (messageBuilder, address) => messageBuilder.AddBcc(address));

            builder.Subject(Subject ?? "");

            return new MailToMessageHolder(builder.Build(), Body ?? "", _attachments);
        }

        [System.Security.SecuritySafeCritical]
        internal virtual void AddAddresses(IMessageBuilder builder, IEnumerable<string> source, AddressType addressType, System.Action<IMessageBuilder, IAddress> action)
        {
            // Each string is wrapped as an address of the given type and passed to action, which
            // decides the recipient field of the builder that receives it.
            foreach (var address in source)
            {
                var addressBuilder = new MailAddressBuilder().AddressType(addressType).Address(address);
                var messageAddress = addressBuilder.Build();
                action(builder, messageAddress);
            }
        }

    }
}

/*
 * Fluent builder that collects IMessage fields one setter at a time; each setter returns the
 * builder so calls chain, ending with Build. Scalar setters mirror IMessage properties. To, Cc,
 * Bcc and attachments are added one entry per call through AddTo, AddCc, AddBcc and AddAttachment.
 * There is no setter for MessageId, AccountId, AddressHash or MoveToTrashDateTime.
 */
namespace BelriVo.Core.DataStore
{
    public interface IMessageBuilder
    {
        IMessageBuilder FolderId(long value);
        IMessageBuilder Date(long value);
        IMessageBuilder Subject(string value);
        IMessageBuilder From(IAddress value);
        IMessageBuilder BodyPreview(string value);
        IMessageBuilder ContentType(ContentType value);
        IMessageBuilder ReplyTo(IAddress value);
        IMessageBuilder Charset(Charset value);
        IMessageBuilder Importance(int value);
        IMessageBuilder Flag(bool value);
        /// <summary>
        /// MessageStatus is a flags enum, so REPLY | FORWARD gives 3 for a message marked both
        /// replied and forwarded.
        /// </summary>
        IMessageBuilder Status(MessageStatus value);
        IMessageBuilder Protected(bool value);
        IMessageBuilder Read(bool value);
        IMessageBuilder MessageType(MessageType value);
        IMessageBuilder IsRemoved(bool value);
        IMessageBuilder Uid(long value);
        IMessageBuilder MessageKind(MessageKind value);
        IMessageBuilder UserId(string value);
        IMessageBuilder SentErrorCode(int value);
        IMessageBuilder IsNewArrival(bool value);
        IMessageBuilder HeaderMessageId(string value);
        IMessageBuilder ExFlags(ExFlag value);
        IMessageBuilder HeaderInReplyTo(string value);
        IMessageBuilder HeaderReferences(string value);
        IMessageBuilder ReferMessageId(long value);
        IMessageBuilder StringMessageId(string value);
        IMessageBuilder DeliveryStatus(DeliveryStatus value);
        IMessageBuilder MessageSize(int value);
        IMessageBuilder ReceiveStatus(ReceiveStatus value);
        IMessageBuilder XVFAddressInfo(string value);
        IMessageBuilder ExtMessageType(string value);
        IMessageBuilder Visibility(int value);
        IMessageBuilder IsBodyStructureReceived(bool value);
        /// <summary>
        /// Takes an int, while IMessage exposes a LikelyToBeRead enum whose values are NotOften 0
        /// and Often 1.
        /// </summary>
        IMessageBuilder FrequentlyRead(int value);
        /// <summary>
        /// IMessage exposes body text, original data and HTML inner text only through async
        /// getters, but here they are set directly as plain values.
        /// </summary>
        IMessageBuilder BodyData(string value);
        IMessageBuilder BodySize(int value);
        IMessageBuilder BodyEncoding(TransferEncoding value);
        IMessageBuilder IsBodyBroken(bool value);
        IMessageBuilder IsBodyBrokenTail(bool value);
        IMessageBuilder IsBodyReceived(bool value);
        IMessageBuilder BodyOriginalData(byte[] value);
        IMessageBuilder BodyLocation(byte[] value);
        IMessageBuilder HtmlInnerText(string value);
        IMessageBuilder AddTo(IAddress address);
        IMessageBuilder AddCc(IAddress address);
        IMessageBuilder AddBcc(IAddress address);
        IMessageBuilder AddAttachment(IAttachment attachment);
        IMessage Build();
    }
}

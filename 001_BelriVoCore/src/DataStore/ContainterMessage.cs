/*
 * Wraps an existing IMessage and passes every property read, async body read and setter call
 * straight through to it, keeping no state of its own beyond the wrapped message. SetBody,
 * SetBodyBroken, SetSentErrorCode and SetDate are handed to the wrapped message, so the wrapper
 * and anything else holding that message work on the same object. The constructor stores the
 * message without checking it, so a null message only fails at the first member access with a
 * NullReferenceException.
 */
using System.Threading.Tasks;
using BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
  public class ContainterMessage : IMessage
  {
    /// <summary>
    /// The only state; it is private and read-only after construction, so unlike ContainerFolder a
    /// subclass cannot reach the wrapped message.
    /// </summary>
    private IMessage _message { get; }

    public long MessageId => _message.MessageId;

    public long FolderId => _message.FolderId;

    public long Date => _message.Date;

    public string Subject => _message.Subject;

    public IAddress From => _message.From;

    public string BodyPreview => _message.BodyPreview;

    public ContentType ContentType => _message.ContentType;

    public IAddress ReplyTo => _message.ReplyTo;

    public Charset Charset => _message.Charset;

    public int Importance => _message.Importance;

    public bool Flag => _message.Flag;

    public MessageStatus Status => _message.Status;

    public bool Protected => _message.Protected;

    public bool Read => _message.Read;

    public MessageType MessageType => _message.MessageType;

    public bool IsRemoved => _message.IsRemoved;

    public long Uid => _message.Uid;

    public MessageKind MessageKind => _message.MessageKind;

    public int AccountId => _message.AccountId;

    public string UserId => _message.UserId;

    public int SentErrorCode => _message.SentErrorCode;

    public bool IsNewArrival => _message.IsNewArrival;

    public string HeaderMessageId => _message.HeaderMessageId;

    public ExFlag ExFlags => _message.ExFlags;

    public string HeaderInReplyTo => _message.HeaderInReplyTo;

    public string HeaderReferences => _message.HeaderReferences;

    public long ReferMessageId => _message.ReferMessageId;

    public string StringMessageId => _message.StringMessageId;

    public DeliveryStatus DeliveryStatus => _message.DeliveryStatus;

    public int MessageSize => _message.MessageSize;

    public ReceiveStatus ReceiveStatus => _message.ReceiveStatus;

    public string XVFAddressInfo => _message.XVFAddressInfo;

    public string ExtMessageType => _message.ExtMessageType;

    public int Visibility => _message.Visibility;

    public long MoveToTrashDateTime => _message.MoveToTrashDateTime;

    public bool IsBodyStructureReceived => _message.IsBodyStructureReceived;

    public LikelyToBeRead LikelyToBeRead => _message.LikelyToBeRead;

    /// <summary>
    /// Returns the wrapped message's task directly without awaiting it, so the caller receives that
    /// same task and no extra async step is added.
    /// </summary>
    public Task<string> GetBodyDataAsync()
    {
      return _message.GetBodyDataAsync();
    }

    public int BodySize => _message.BodySize;

    public TransferEncoding BodyEncoding => _message.BodyEncoding;

    public bool IsBodyBroken => _message.IsBodyBroken;

    public bool IsBodyBrokenTail => _message.IsBodyBrokenTail;

    public bool IsBodyReceived => _message.IsBodyReceived;

    public Task<byte[]> GetBodyOriginalDataAsync()
    {
      return _message.GetBodyOriginalDataAsync();
    }

    public byte[] BodyLocation => _message.BodyLocation;

    public Task<string> GetHtmlInnerTextAsync()
    {
      return _message.GetHtmlInnerTextAsync();
    }

    public AddressList To => _message.To;

    public AddressList Cc => _message.Cc;

    public AddressList Bcc => _message.Bcc;

    public string AddressHash => _message.AddressHash;

    public AttachmentList Attachment => _message.Attachment;

    public ContainterMessage(IMessage message)
    {
      _message = message;
    }

    /// <summary>
    /// All seven body values are handed over in one call and in the same order, so the wrapped
    /// message receives content type, text, size, the two broken flags, the received flag and the
    /// original bytes together.
    /// </summary>
    public void SetBody(
      ContentType contentType,
      string bodyData,
      int bodySize,
      bool isBodyBroken,
      bool isBodyBrokenTail,
      bool isBodyReceived,
      byte[] bodyOriginalData)
    {
      _message.SetBody(contentType, bodyData, bodySize, isBodyBroken, isBodyBrokenTail, isBodyReceived, bodyOriginalData);
    }

    public void SetBodyBroken(bool isBodyBroken)
    {
      _message.SetBodyBroken(isBodyBroken);
    }

    public void SetSentErrorCode(int sentErrorCode)
    {
      _message.SetSentErrorCode(sentErrorCode);
    }

    public void SetDate(long date)
    {
      _message.SetDate(date);
    }

    /// <summary>
    /// Serialization is left to the wrapped message, so the result carries only its data; the
    /// wrapper adds nothing.
    /// </summary>
    public MessageData ToMessageData()
    {
      return _message.ToMessageData();
    }
  }
}

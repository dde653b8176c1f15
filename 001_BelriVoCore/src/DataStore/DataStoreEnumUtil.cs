/*
 * Converts between the integer codes stored for message, folder, address and attachment fields and
 * their enums, in both directions, and wraps stored data records in read-only Local types that
 * expose those enums. Two conversion styles appear: switch tables that spell out each code, so the
 * stored number need not equal the enum's declared value, and range-checked casts that rely on the
 * two matching. Every converter throws ArgumentException for a value outside its table or range
 * rather than returning a default. Attachment helpers read content through LocalStorage by the
 * attachment's Url, and a fluent builder assembles message load options.
 */
using BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
  /// <summary>
  /// Stored address-role codes: 0 FROM, 1 TO, 2 CC, 3 BCC, 4 REPLY_TO; the two switches must stay
  /// mirror images so a value written with FromAddressType reads back unchanged through
  /// ToAddressType.
  /// </summary>
  internal static class AddressTypeUtil
  {
    internal static AddressType ToAddressType(int value)
    {
      switch (value)
      {
        case 0x00:
          return AddressType.FROM;
        case 0x01:
          return AddressType.TO;
        case 0x02:
          return AddressType.CC;
        case 0x03:
          return AddressType.BCC;
        case 0x04:
          return AddressType.REPLY_TO;
        default:
          throw new System.ArgumentException();
      }
    }

    internal static int FromAddressType(AddressType type)
    {
      switch (type)
      {
        case AddressType.FROM:
          return 0x00;
        case AddressType.TO:
          return 0x01;
        case AddressType.CC:
          return 0x02;
        case AddressType.BCC:
          return 0x03;
        case AddressType.REPLY_TO:
          return 0x04;
        default:
          throw new System.ArgumentException();
      }
    }

    /// <summary>
    /// Convert the AddressType value to Int
    /// </summary>
    public static int ToInt(this AddressType self)
    {
      // Extension form of FromAddressType, so callers can write type.ToInt(); it throws the same
      // ArgumentException for unmapped values.
      return AddressTypeUtil.FromAddressType(self);
    }
  }

  /// <summary>
  /// Two-value table: 0 is MAIL_ADDRESS and 1 is TEL_NUMBER; LocalAddress.AddressFormat calls
  /// ToAddressFormat on every read, so an unknown stored code throws there.
  /// </summary>
  internal static class AddressFormatUtil
  {
    internal static AddressFormat ToAddressFormat(int value)
    {
      switch (value)
      {
        case 0x00:
          return AddressFormat.MAIL_ADDRESS;
        case 0x01:
          return AddressFormat.TEL_NUMBER;
        default:
          throw new System.ArgumentException();
      }
    }

    internal static int FromAddressFormat(AddressFormat value)
    {
      switch (value)
      {
        case AddressFormat.MAIL_ADDRESS:
          return 0x00;
        case AddressFormat.TEL_NUMBER:
          return 0x01;
        default:
          throw new System.ArgumentException();
      }
    }
  }

  public static class IAttachmentExtensions
  {
    /// <summary>
    /// Reads the whole attachment in a single Read call into a buffer sized from stream.Length, so
    /// the stream has to support Length; when that one call returns fewer bytes, null is returned
    /// instead of a partial array. Example: Length 1000 and Read returning 800 gives null. The
    /// using block disposes the stream on every path.
    /// </summary>
    public static async System.Threading.Tasks.Task<byte[]> GetBytes(this IAttachment self)
    {
      using (var stream = await self.GetReadableStreamAsync())
      {
        var buffer = new byte[stream.Length];
        var size = stream.Read(buffer, 0, (int)stream.Length);
        if (size != stream.Length)
        {
          return null;
        }

        return buffer;
      }
    }

    /// <summary>
    /// Gets the local file name of an attachment.
    /// </summary>
    /// <returns>the local file path of the attachment.</returns>
    /// <param name="attachment">an attachment.</param>
    public static System.Threading.Tasks.Task<string> GetFilePath(this IAttachment attachment, bool createIfNotExists = false)
    {
      // The path is resolved from the attachment's Url alone through LocalStorage, the same key
      // LocalAttachment.GetReadableStreamAsync reads from; createIfNotExists is passed through
      // unchanged.
      return LocalStorage.GetFilePathAsync(attachment.Url, createIfNotExists);
    }

    /// <summary>
    /// Gets a string which is the Top-Level Type of the attachment's MIME type.
    /// </summary>
    /// <returns>returns a top-level type in the MIME type of the attachment. If the type cannot be determined, "" will be returned.</returns>
    /// <param name="attachment">an attachment.</param>
    public static string GetTopLevelTypeFromMimeType(this IAttachment attachment)
    {
      // Takes everything before the first slash. Example: "image/png" gives "image"; "text" has no
      // slash and gives the empty string; "/png" also gives the empty string because the slash is
      // at position 0.
      var endPosition = attachment.MimeType.IndexOf("/", System.StringComparison.CurrentCultureIgnoreCase);
      if (endPosition == -1)
      {
        return "";
      }

      return attachment.MimeType.Substring(0, endPosition);
    }
  }

  /// <summary>
  /// Attachment disposition codes: 0 NORMAL, 1 INLINE; any other code or enum value throws.
  /// </summary>
  internal static class AttachmentTypeUtil
  {
    internal static AttachmentType ToAttachmentType(int value)
    {
      switch (value)
      {
        case 0x00:
          return AttachmentType.NORMAL;
        case 0x01:
          return AttachmentType.INLINE;
        default:
          throw new System.ArgumentException();
      }
    }

    internal static int FromAttachmentType(AttachmentType value)
    {
      switch (value)
      {
        case AttachmentType.NORMAL:
          return 0x00;
        case AttachmentType.INLINE:
          return 0x01;
        default:
          throw new System.ArgumentException();
      }
    }
  }

  /// <summary>
  /// Storage location codes: 0 PHONE, 1 EXTERNAL; LocalAttachment.StorageType converts on each read
  /// and throws on anything else.
  /// </summary>
  internal static class StorageTypeUtil
  {
    internal static StorageType ToStorageType(int value)
    {
      switch (value)
      {
        case 0x00:
          return StorageType.PHONE;
        case 0x01:
          return StorageType.EXTERNAL;
        default:
          throw new System.ArgumentException();
      }
    }

    internal static int FromStorageType(StorageType value)
    {
      switch (value)
      {
        case StorageType.PHONE:
          return 0x00;
        case StorageType.EXTERNAL:
          return 0x01;
        default:
          throw new System.ArgumentException();
      }
    }
  }

  public static class SendTypeUtil
  {
    /// <summary>
    /// Range-checked cast: the stored integer is the SendType's own numeric value, and only -1, 0
    /// and 1 pass. Example: 2 or -2 throws ArgumentException, while 0 returns (SendType)0.
    /// </summary>
    internal static SendType ToSendType(int value)
    {
      if (-1 > value || value > 1)
      {
        throw new System.ArgumentException();
      }
      return (SendType)value;
    }

    /// <summary>
    /// The check runs after the cast, so a SendType holding a number outside -1 to 1, which a C#
    /// enum variable can hold, is refused rather than returned.
    /// </summary>
    internal static int FromSendType(SendType value)
    {
      int ret = (int)value;
      if (-1 > ret || ret > 1)
      {
        throw new System.ArgumentException();
      }
      return ret;
    }
  }

  public static class SendTypeExtension
  {
    /// <summary>
    /// Convert the SendType value to Int
    /// </summary>
    public static int ToInt(this SendType self)
    {
      // Extension form of FromSendType with the same range check.
      return SendTypeUtil.FromSendType(self);
    }
  }

  public static class FieldTypeUtil
  {
    /// <summary>
    /// Extension on int, so any integer can call value.ToFieldType(); the number is cast unchanged
    /// after checking that it lies in 0 to 11, so 12 throws and 11 returns (FieldType)11.
    /// </summary>
    public static FieldType ToFieldType(this int value)
    {
      if (value < 0 || 11 < value)
      {
        throw new System.ArgumentException();
      }

      return (FieldType)value;
    }

    public static int FromFieldType(this FieldType value)
    {
      int ret = (int)value;
      if (ret < 0 || 11 < ret)
      {
        throw new System.ArgumentException();
      }

      return ret;
    }
  }

  public static class FieldValueTypeUtil
  {
    /// <summary>
    /// Same cast-and-check pattern as FieldTypeUtil with the narrower range 0 to 3.
    /// </summary>
    public static FieldValueType ToFieldValueType(this int value)
    {
      if (value < 0 || 3 < value)
      {
        throw new System.ArgumentException();
      }

      return (FieldValueType)value;
    }

    public static int FromFieldValueType(this FieldValueType value)
    {
      int ret = (int)value;
      if (ret < 0 || 3 < ret)
      {
        throw new System.ArgumentException();
      }

      return ret;
    }
  }

  public static class FolderTypeUtil
  {
    /// <summary>
    /// FolderType uses the same 0 to 11 range as FieldType but through internal, non-extension
    /// methods; the public FolderTypeExtension.ToInt below is how code outside the assembly reaches
    /// FromFolderType.
    /// </summary>
    internal static FolderType ToFolderType(int value)
    {
      if (value < 0 || 11 < value)
      {
        throw new System.ArgumentException();
      }

      return (FolderType)value;
    }

    internal static int FromFolderType(FolderType value)
    {
      int ret = (int)value;
      if (ret < 0 || 11 < ret)
      {
        throw new System.ArgumentException();
      }

      return ret;
    }
  }

  public static class FolderTypeExtension
  {
    /// <summary>
    /// Convert the FolderType value to Int
    /// </summary>
    public static int ToInt(this FolderType self)
    {
      return FolderTypeUtil.FromFolderType(self);
    }
  }

  internal static class ContentTypeUtil
  {
    /// <summary>
    /// Only 0, 1 and 2 pass the check; the ToInt extension below is internal, unlike the public
    /// ToInt for SendType and FolderType.
    /// </summary>
    internal static ContentType ToContentType(int value)
    {
      if (value < 0 || 2 < value)
      {
        throw new System.ArgumentException();
      }

      return (ContentType)value;
    }

    internal static int FromContentType(ContentType value)
    {
      int ret = (int)value;
      if (ret < 0 || 2 < ret)
      {
        throw new System.ArgumentException();
      }

      return ret;
    }

    /// <summary>
    /// Convert the ContentType value to Int
    /// </summary>
    internal static int ToInt(this ContentType self)
    {
      return ContentTypeUtil.FromContentType(self);
    }
  }

  internal static class MessageStatusUtil
  {
    /// <summary>
    /// Four accepted codes, 0 to 3, cast straight to MessageStatus.
    /// </summary>
    internal static MessageStatus ToMessageStatus(int value)
    {
      if (value < 0 || 3 < value)
      {
        throw new System.ArgumentException();
      }

      return (MessageStatus)value;
    }

    internal static int FromMessageStatus(MessageStatus value)
    {
      int ret = (int)value;
      if (ret < 0 || 3 < ret)
      {
        throw new System.ArgumentException();
      }

      return ret;
    }
  }

  internal static class MessageTypeUtil
  {
    /// <summary>
    /// Explicit table rather than a cast: 0 NORMAL, 1 REMOTE, 2 FORWARD, so the enum's declared
    /// numbers can differ without changing stored codes.
    /// </summary>
    internal static MessageType ToMessageType(int value)
    {
      switch (value)
      {
        case 0x00:
          return MessageType.NORMAL;
        case 0x01:
          return MessageType.REMOTE;
        case 0x02:
          return MessageType.FORWARD;
        default:
          throw new System.ArgumentException();
      }
    }

    internal static int FromMessageType(MessageType value)
    {
      switch (value)
      {
        case MessageType.NORMAL:
          return 0x00;
        case MessageType.REMOTE:
          return 0x01;
        case MessageType.FORWARD:
          return 0x02;
        default:
          throw new System.ArgumentException();
      }
    }
  }

  internal static class MessageKindUtil
  {
    /// <summary>
    /// Extension on int with codes 0 RECEIVED, 1 SENT, 2 INFO, 3 DRAFT; FromMessageKind must keep
    /// the same pairs for a round trip.
    /// </summary>
    internal static MessageKind ToMessageKind(this int value)
    {
      switch (value)
      {
        case 0x00:
          return MessageKind.RECEIVED;
        case 0x01:
          return MessageKind.SENT;
        case 0x02:
          return MessageKind.INFO;
        case 0x03:
          return MessageKind.DRAFT;
        default:
          throw new System.ArgumentException();
      }
    }

    internal static int FromMessageKind(this MessageKind value)
    {
      switch (value)
      {
        case MessageKind.RECEIVED:
          return 0x00;
        case MessageKind.SENT:
          return 0x01;
        case MessageKind.INFO:
          return 0x02;
        case MessageKind.DRAFT:
          return 0x03;
        default:
          throw new System.ArgumentException();
      }
    }
  }

  internal static class ExFlagUtil
  {
    /// <summary>
    /// ExFlag is converted as one exact value: only the codes 0, 1 and 2 are accepted, so a code
    /// such as 3 throws instead of being read as a combination.
    /// </summary>
    internal static ExFlag ToExFlag(int value)
    {
      switch (value)
      {
        case 0x00:
          return ExFlag.DRAFT;
        case 0x01:
          return ExFlag.ON_REPLY;
        case 0x02:
          return ExFlag.ON_FORWARD;
        default:
          throw new System.ArgumentException();
      }
    }

    internal static int FromExFlag(ExFlag value)
    {
      switch (value)
      {
        case ExFlag.DRAFT:
          return 0x00;
        case ExFlag.ON_REPLY:
          return 0x01;
        case ExFlag.ON_FORWARD:
          return 0x02;
        default:
          throw new System.ArgumentException();
      }
    }
  }

  internal static class DeliveryStatusUtil
  {
    /// <summary>
    /// Codes 0 DONOT_CONFIRM_DELIVERY, 1 SENDING, 2 DELIVERED; anything else throws.
    /// </summary>
    internal static DeliveryStatus ToDeliveryStatus(int value)
    {
      switch (value)
      {
        case 0x00:
          return DeliveryStatus.DONOT_CONFIRM_DELIVERY;
        case 0x01:
          return DeliveryStatus.SENDING;
        case 0x02:
          return DeliveryStatus.DELIVERED;
        default:
          throw new System.ArgumentException();
      }
    }

    internal static int FromDeliveryStatus(DeliveryStatus value)
    {
      switch (value)
      {
        case DeliveryStatus.DONOT_CONFIRM_DELIVERY:
          return 0x00;
        case DeliveryStatus.SENDING:
          return 0x01;
        case DeliveryStatus.DELIVERED:
          return 0x02;
        default:
          throw new System.ArgumentException();
      }
    }
  }

  internal static class ReceiveStatusUtil
  {
    /// <summary>
    /// Five receive states: 0 NOT_RECEIVED, 1 RECEIVE_SUCCESS, 2 RECEIVE_FAIL, 3
    /// RECEIVE_FAIL_FATAL, 4 RECEIVING; the in-progress state has the highest code.
    /// </summary>
    internal static ReceiveStatus ToReceiveStatus(int value)
    {
      switch (value)
      {
        case 0x00:
          return ReceiveStatus.NOT_RECEIVED;
        case 0x01:
          return ReceiveStatus.RECEIVE_SUCCESS;
        case 0x02:
          return ReceiveStatus.RECEIVE_FAIL;
        case 0x03:
          return ReceiveStatus.RECEIVE_FAIL_FATAL;
        case 0x04:
          return ReceiveStatus.RECEIVING;
        default:
          throw new System.ArgumentException();
      }
    }

    internal static int FromReceiveStatus(ReceiveStatus value)
    {
      switch (value)
      {
        case ReceiveStatus.NOT_RECEIVED:
          return 0x00;
        case ReceiveStatus.RECEIVE_SUCCESS:
          return 0x01;
        case ReceiveStatus.RECEIVE_FAIL:
          return 0x02;
        case ReceiveStatus.RECEIVE_FAIL_FATAL:
          return 0x03;
        case ReceiveStatus.RECEIVING:
          return 0x04;
        default:
          throw new System.ArgumentException();
      }
    }
  }

  public static class TransferEncodingUtil
  {
    /// <summary>
    /// Public range-checked cast accepting eight codes, 0 to 7.
    /// </summary>
    public static TransferEncoding ToTransferEncoding(int value)
    {
      if (value < 0 || 7 < value)
      {
        throw new System.ArgumentException();
      }
      return (TransferEncoding)value;
    }

    /// <summary>
    /// The hex bounds 0x00 and 0x07 equal the decimal 0 and 7 used in ToTransferEncoding, so both
    /// directions share one range.
    /// </summary>
    public static int FromTransferEncoding(TransferEncoding value)
    {
      int ret = (int)value;
      if (ret < 0x00 || 0x07 < ret)
      {
        throw new System.ArgumentException();
      }

      return ret;
    }
  }

  internal static class CharsetUtil
  {
    /// <summary>
    /// Six charset codes, 0 to 5, cast unchanged; FromCharset uses the same bounds written in hex.
    /// </summary>
    internal static Charset ToCharset(int value)
    {
      if (value < 0 || 5 < value)
      {
        throw new System.ArgumentException();
      }
      return (Charset)value;
    }

    internal static int FromCharset(Charset value)
    {
      int ret = (int)value;
      if (ret < 0x00 || 0x05 < ret)
      {
        throw new System.ArgumentException();
      }
      return ret;
    }
  }

  internal static class LikelyToBeReadUtil
  {
    /// <summary>
    /// Two-value extension pair, 0 and 1, checked in both directions.
    /// </summary>
    internal static LikelyToBeRead ToLikelyToBeRead(this int value)
    {
      if (value < 0 || 1 < value)
      {
        throw new System.ArgumentException();
      }

      return (LikelyToBeRead)value;
    }

    internal static int FromLikelyToBeRead(this LikelyToBeRead value)
    {
      int ret = (int)value;
      if (ret < 0 || 1 < ret)
      {
        throw new System.ArgumentException();
      }

      return ret;
    }
  }

  /// <summary>
  /// Read-only IMessageLoadOption over a MessageLoadOptionData; LoadFlag has no property here and
  /// is reachable only through ToMessageLoadOptionData.
  /// </summary>
  class LocalMessageLoadOption : IMessageLoadOption
  {
    MessageLoadOptionData _option = new MessageLoadOptionData();

    internal LocalMessageLoadOption(MessageLoadOptionData option)
    {
      this._option = option;
    }

    public bool LoadBodyData => this._option.LoadBodyData;

    public bool MinimumLoad => this._option.MinimumLoad;

    public MessageLoadOptionData ToMessageLoadOptionData()
    {
      return this._option;
    }
  }

  /// <summary>
  /// Fluent builder: each setter records one option and returns the same builder so calls chain,
  /// for example new MessageLoadOptionBuilder().LoadBodyData(true).MinimumLoad(false).Build();
  /// options never set keep MessageLoadOptionData's defaults.
  /// </summary>
  public class MessageLoadOptionBuilder
  {
    private readonly MessageLoadOptionData _data = new MessageLoadOptionData();

    /// <summary>
    /// Set BodyData to be loaded.
    /// If "false" is set, BodyData is not loaded.
    /// </summary>
    /// <param name="value">"true" or "false"</param>
    public MessageLoadOptionBuilder LoadBodyData(bool value)
    {
      _data.LoadBodyData = value;
      return this;
    }

    /// <summary>
    /// Set whether or not to use BodyPreview.
    /// If "true" is set, BodyData is not loaded.
    /// </summary>
    /// <param name="value">"true" or "false"</param>
    public MessageLoadOptionBuilder MinimumLoad(bool value)
    {
      _data.MinimumLoad = value;
      return this;
    }

    /// <summary>
    /// Set Flag to be loaded.
    /// If "false" is set, Flag is not loaded.
    /// </summary>
    /// <param name="value">"true" or "false"</param>
    public MessageLoadOptionBuilder LoadFlag(bool value)
    {
      _data.LoadFlag = value;
      return this;
    }
    
    /// <summary>
    /// Builds a MessageLoadOption.
    /// </summary>
    /// <returns>a MessageLoadOption</returns>
    public IMessageLoadOption Build()
    {
      return new LocalMessageLoadOption(this._data);
    }
  }

  internal static class OperateTypeUtil
  {
    /// <summary>
    /// Codes 0 and 1 only; both directions reject anything else.
    /// </summary>
    internal static OperateType ToOperateType(this int value)
    {
      if (value < 0 || 1 < value)
      {
        throw new System.ArgumentException();
      }

      return (OperateType)value;
    }

    internal static int FromOperateType(this OperateType value)
    {
      int ret = (int)value;
      if (ret < 0 || 1 < ret)
      {
        throw new System.ArgumentException();
      }

      return ret;
    }
  }

  /// <summary>
  /// Immutable record of a message's id, its UID, and whether its body and all attachments have
  /// been received; the values are fixed at construction.
  /// </summary>
  public class LocalSyncData : ISyncData
  {
    public long MessageId { get; }
    public long Uid { get; }
    public bool IsBodyReceived { get; }
    public bool IsAllAttachmentReceived { get; }

    public LocalSyncData(long messageId, long uid, bool isBodyReceived, bool isAllAttachmentReceived)
    {
      MessageId = messageId;
      Uid = uid;
      IsBodyReceived = isBodyReceived;
      IsAllAttachmentReceived = isAllAttachmentReceived;
    }
  }

  /// <summary>
  /// Immutable pairing of a local message id with its UID.
  /// </summary>
  public class LocalUidData : IUidData
  {
    public long MessageId { get; }
    public long Uid { get; }

    public LocalUidData(long messageId, long uid)
    {
      MessageId = messageId;
      Uid = uid;
    }
  }
  
  /// <summary>
  /// Wraps an AddressData and converts its stored AddressType and AddressFormat codes to enums on
  /// each property read, so a bad stored code throws ArgumentException from the getter, not from
  /// the constructor; ToAddressData returns the wrapped data.
  /// </summary>
  public class LocalAddress : IAddress
  {
    private AddressData _addressData { get; }

    public AddressType AddressType => AddressTypeUtil.ToAddressType(_addressData.AddressType);

    public string DisplayName => _addressData.DisplayName;

    public string Address => _addressData.Address;

    public string FormattedAddress => _addressData.FormattedAddress;

    public AddressFormat AddressFormat => AddressFormatUtil.ToAddressFormat(_addressData.AddressFormat);

    public LocalAddress(AddressData data)
    {
      _addressData = data;
    }

    public AddressData ToAddressData()
    {
      return _addressData;
    }
  }

  /// <summary>
  /// Wraps an AttachmentData the same way: Type and StorageType are decoded on every read, Encoding
  /// stays a raw int, and content is read from LocalStorage by Url.
  /// </summary>
  public class LocalAttachment : IAttachment
  {
    private AttachmentData _attachmentData { get; }

    public string Url => _attachmentData.Url;

    public int Size => _attachmentData.Size;

    public int SourceSize => _attachmentData.SourceSize;

    public string FileName => _attachmentData.FileName;

    public AttachmentType Type => AttachmentTypeUtil.ToAttachmentType(_attachmentData.Type);

    public string ContentId => _attachmentData.ContentId;

    public int Encoding => _attachmentData.Encoding;

    public bool IsSizeOver => _attachmentData.IsSizeOver;

    public bool IsReceived => _attachmentData.IsReceived;

    public string MimeType => _attachmentData.MimeType;

    public StorageType StorageType => StorageTypeUtil.ToStorageType(_attachmentData.StorageType);

    public byte[] Location => _attachmentData.Location;

    public System.Threading.Tasks.Task<System.IO.Stream> GetReadableStreamAsync()
    {
      return LocalStorage.GetReadableStreamAsync(Url);
    }

    public LocalAttachment(AttachmentData data)
    {
      _attachmentData = data;
    }

    public AttachmentData ToAttachmentData()
    {
      return _attachmentData;
    }
  }
}

using BelriVo.Core.Data;
using System.Threading.Tasks;

namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// メールモデル
    /// </summary>
    public interface IMessage
    {

        /// <summary>
        /// メールID
        /// </summary>
        long MessageId { get; }

        /// <summary>
        /// フォルダID
        /// </summary>
        long FolderId { get; }

        /// <summary>
        /// 受信日時　
        /// ミリ秒まで含めてる
        /// </summary>
        long Date { get; }

        /// <summary>
        /// 件名
        /// </summary>
        string Subject { get; }

        /// <summary>
        /// Sender address.
        /// </summary>
        IAddress From { get; }

        /// <summary>
        /// 本文のプレビュー
        /// </summary>
        string BodyPreview { get; }

        /// <summary>
        /// Content type of the body.
        /// </summary>
        ContentType ContentType { get; }

        /// <summary>
        /// Address that replies go to.
        /// </summary>
        IAddress ReplyTo { get; }

        Charset Charset { get; }

        /// <summary>
        /// Importance level of the message.
        /// </summary>
        int Importance { get; }

        /// <summary>
        /// True when the user has flagged the message.
        /// </summary>
        bool Flag { get; }

        /// <summary>
        /// A flags enum, so a message can be both replied to and forwarded.
        /// </summary>
        MessageStatus Status { get; }

        bool Protected { get; }

        /// <summary>
        /// True when the message has been read.
        /// </summary>
        bool Read { get; }

        MessageType MessageType { get; }

        /// <summary>
        /// Set when the message is marked removed without being deleted.
        /// </summary>
        bool IsRemoved { get; }

        /// <summary>
        /// IMAP uid on the server; it only holds while the folder's UidValidity is unchanged.
        /// </summary>
        long Uid { get; }

        /// <summary>
        /// メールの種類
        /// </summary>
        MessageKind MessageKind { get; }

        /// <summary>
        /// アカウントID
        /// </summary>
        int AccountId { get; }

        /// <summary>
        /// ユーザーID
        /// </summary>
        string UserId { get; }

        /// <summary>
        /// 送信エラーコード
        /// </summary>
        int SentErrorCode { get; }

        /// <summary>
        /// 新着フラグ
        /// </summary>
        bool IsNewArrival { get; }

        /// <summary>
        /// Message-Id
        /// </summary>
        string HeaderMessageId { get; }

        /// <summary>
        /// 作業用フラグ。flags情報以外で使うもの
        /// </summary>
        ExFlag ExFlags { get; }

        /// <summary>
        /// In-Reply-To
        /// </summary>
        string HeaderInReplyTo { get; }

        /// <summary>
        /// References
        /// </summary>
        string HeaderReferences { get; }

        /// <summary>
        /// 参照しているメールのメールID
        /// </summary>
        long ReferMessageId { get; }

        /// <summary>
        /// 受信したメールのMessage-Idを保持する
        /// </summary>
        string StringMessageId { get; }

        /// <summary>
        /// State of delivery for a sent message.
        /// </summary>
        DeliveryStatus DeliveryStatus { get; }

        /// <summary>
        /// Size of the whole message.
        /// </summary>
        int MessageSize { get; }

        /// <summary>
        /// Receive state, used to choose whether to retry.
        /// </summary>
        ReceiveStatus ReceiveStatus { get; }

        string XVFAddressInfo { get; }

        string ExtMessageType { get; }

        /// <summary>
        /// メール表示の有無
        /// </summary>
        int Visibility { get; }

        /// <summary>
        /// メールがゴミ箱に入っていた場合、ゴミ箱に入っていた時間
        /// ゴミ箱以外のフォルダであれば0
        /// </summary>
        long MoveToTrashDateTime { get; }

        /// <summary>
        /// BODYSTRUCTUREを取得しているかどうか
        /// </summary>
        bool IsBodyStructureReceived { get; }

        /// <summary>
        /// よく読んだメール
        /// </summary>
        LikelyToBeRead LikelyToBeRead { get; }

        /// <summary>
        /// 本文データを取得する
        /// </summary>
        Task<string> GetBodyDataAsync();

        /// <summary>
        /// 本文の文字列数
        /// </summary>
        int BodySize { get; }

        /// <summary>
        /// 本文のエンコーディング方法
        /// </summary>
        TransferEncoding BodyEncoding { get; }

        /// <summary>
        /// 本文の一部が破損しているかどうか
        /// </summary>
        bool IsBodyBroken { get; }

        /// <summary>
        /// Set when the broken part is at the end of the body.
        /// </summary>
        bool IsBodyBrokenTail { get; }

        /// <summary>
        /// 本文を全て受信しているかどうか
        /// </summary>
        bool IsBodyReceived { get; }

        /// <summary>
        /// オリジナルのデータ
        /// </summary>
        Task<byte[]> GetBodyOriginalDataAsync();

        /// <summary>
        /// Location of the stored body data.
        /// </summary>
        byte[] BodyLocation { get; }

        /// <summary>
        /// Plain text taken from the HTML body.
        /// </summary>
        Task<string> GetHtmlInnerTextAsync();

        /// <summary>
        /// 宛先
        /// </summary>
        AddressList To { get; }

        /// <summary>
        /// CC
        /// </summary>
        AddressList Cc { get; }
        /// <summary>
        /// BCC
        /// </summary>
        AddressList Bcc { get; }

        /// <summary>
        /// Hash of the sender address; it is the key of the sender group.
        /// </summary>
        string AddressHash { get; }

        /// <summary>
        /// Attachments of the message.
        /// </summary>
        AttachmentList Attachment { get; }

        /// <summary>
        /// Sets all body fields in one call so they stay consistent with each other.
        /// </summary>
        void SetBody(ContentType contentType, string bodyData, int bodySize, bool isBodyBroken, bool isBodyBrokenTail, bool isBodyReceived, byte[] bodyOriginalData);

        /// <summary>
        /// Changes only the broken flag.
        /// </summary>
        void SetBodyBroken(bool isBodyBroken);

        /// <summary>
        /// Changes only the send error code.
        /// </summary>
        void SetSentErrorCode(int sentErrorCode);

        /// <summary>
        /// Date in milliseconds, the same unit as Date.
        /// </summary>
        void SetDate(long date);

        /// <summary>
        /// モデルをデータへ変換する
        /// </summary>
        /// <returns>メールのデータモデル</returns>
        MessageData ToMessageData();
    }
}

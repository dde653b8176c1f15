/*
 * Wraps a data-layer message record as an IMessage: plain properties read the record directly,
 * enum-typed ones convert stored values through their Util classes on every read, and the address
 * and attachment properties build new wrapper objects each time. Body, original body and HTML
 * inner text come asynchronously through an ILocalDataService. The record can be swapped with
 * Reload or edited in place with SetBody and the other setters, and ToMessageData returns the
 * current record, so edits made here show through every other holder of that record.
 */
using System.Threading.Tasks;

using BelriVo.Core.Common.Encryption;
using BelriVo.Core.Data;
using BelriVo.Core.Data.Models;
using BelriVo.Core.Dependency;
using BelriVo.Core.Logging;
using BelriVo.Core.Utility;

using Unity;

using Data = BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// ローカルに保存されているメッセージだよ。
    /// </summary>
    public class LocalMessage : IMessage
    {
        /// <summary>
        /// Service for the asynchronous body reads; fixed at construction and kept across Reload.
        /// </summary>
        private ILocalDataService _localDataService { get; }
        /// <summary>
        /// Not readonly because Reload replaces it.
        /// </summary>
        private Data.MessageData _messageData;

        /// <summary>
        /// 新規。
        /// </summary>
        /// <param name="data">メッセージデータだよ。</param>
        public LocalMessage(Data.MessageData data)
        {
            // The public constructor builds its own service from the shared EncryptionKeyProvider
            // and HtmlUtilityProxy instances; the internal constructor below lets assembly code
            // such as LocalMessageBuilder.Build pass a service instead.
            _localDataService = new LocalDataService(
                EncryptionKeyProvider.Instance,
                Datastore.HtmlUtilityProxy.Instance);
            _messageData = data;
        }

        /// <summary>
        /// コンストラクタだよ。
        /// </summary>
        /// <param name="localDataService">ローカルデータサービスだよ。</param>
        /// <param name="data">メッセージデータだよ。</param>
        internal LocalMessage(ILocalDataService localDataService, Data.MessageData data)
        {
            _localDataService = localDataService;
            _messageData = data;
        }

        /// <summary>
        /// リロードだよ。
        /// </summary>
        /// <param name="data">メッセージデータだよ。</param>
        public void Reload(Data.MessageData data)
        {
            // Replaces only the record reference; the service stays, and with no null check a null
            // record makes every later property read throw.
            _messageData = data;
        }

        /// <summary>
        /// メッセージIDを返すよだよ。
        /// </summary>
        public long MessageId
        {
            // Neither this class nor LocalMessageBuilder sets it, so it is whatever the record
            // already holds.
            get { return _messageData.MessageId; }
        }

        /// <summary>
        /// フォルダIDを返すよだよ。
        /// </summary>
        public long FolderId
        {
            get { return _messageData.FolderId; }
        }

        /// <summary>
        /// メッセージの日付を返すよだよ。
        /// </summary>
        public long Date
        {
            get { return _messageData.Date; }
        }

        /// <summary>
        /// メッセージの件名を返すよだよ。
        /// </summary>
        public string Subject
        {
            get { return _messageData.Subject; }
        }

        /// <summary>
        /// 送信者を返すよだよ。
        /// </summary>
        public IAddress From
        {
            // A new LocalAddress is made on each read, so two reads give two wrapper objects over
            // the same address record; null when the record has no sender.
            get { return ((_messageData.From != null) ? new LocalAddress(_messageData.From) : null); }
        }

        /// <summary>
        /// 本文を返すよだよ。
        /// </summary>
        public string BodyPreview
        {
            get { return _messageData.BodyPreview; }
        }

        /// <summary>
        /// コンテンツ種別を返すよだよ。
        /// </summary>
        public ContentType ContentType
        {
            // Converted on every read; SetBody writes the reverse through
            // ContentTypeUtil.FromContentType.
            get { return ContentTypeUtil.ToContentType(_messageData.ContentType); }
        }

        /// <summary>
        /// 返信先を返すよだよ。
        /// </summary>
        public IAddress ReplyTo
        {
            // Same pattern as From: a new wrapper per read, or null when no reply-to address is
            // stored.
            get { return ((_messageData.ReplyTo != null) ? new LocalAddress(_messageData.ReplyTo) : null); }
        }

        /// <summary>
        /// 文字コードを返すよだよ。
        /// </summary>
        public Charset Charset
        {
            get { return CharsetUtil.ToCharset(_messageData.Charset); }
        }

        /// <summary>
        /// 重要フラグを返すよだよ。
        /// </summary>
        public int Importance
        {
            get { return _messageData.Importance; }
        }

        /// <summary>
        /// フラグを返すよだよ。
        /// </summary>
        public bool Flag
        {
            get { return _messageData.Flag; }
        }

        /// <summary>
        /// メッセージ状態を返すよだよ。
        /// </summary>
        public MessageStatus Status
        {
            // The stored value is converted to the enum on each read; LocalMessageBuilder.Status
            // writes the reverse conversion.
            get { return MessageStatusUtil.ToMessageStatus(_messageData.Status); }
        }

        /// <summary>
        /// このメールが移動可能かどうかだよ。
        /// </summary>
        public bool Protected
        {
            get { return _messageData.Protected; }
        }

        /// <summary>
        /// メッセージが既読かどうかだよ。
        /// </summary>
        public bool Read
        {
            get { return _messageData.Read; }
        }

        /// <summary>
        /// メッセージの種類だよ。
        /// </summary>
        public MessageType MessageType
        {
            get { return MessageTypeUtil.ToMessageType(_messageData.MessageType); }
        }

        /// <summary>
        /// IMAP空間から削除のフラグが立てられているかどうかだよ。
        /// </summary>
        public bool IsRemoved
        {
            get { return _messageData.IsRemoved; }
        }

        /// <summary>
        /// メッセージの一意性を保証するために使用される値だよ。
        /// </summary>
        public long Uid
        {
            get { return _messageData.Uid; }
        }

        /// <summary>
        /// 添付ファイルやシグネチャを持つメールなどの情報だよ。
        /// </summary>
        public MessageKind MessageKind
        {
            get { return MessageKindUtil.ToMessageKind(_messageData.MessageKind); }
        }

        /// <summary>
        /// アカウントIDだよ。
        /// </summary>
        public int AccountId
        {
            get { return _messageData.AccountId; }
        }

        /// <summary>
        /// ユーザーIDだよ。
        /// </summary>
        public string UserId
        {
            get { return _messageData.UserId; }
        }

        /// <summary>
        /// 送信失敗エラーコードだよ。
        /// </summary>
        public int SentErrorCode
        {
            get { return _messageData.SentErrorCode; }
        }

        /// <summary>
        /// 新着メールだよ。
        /// </summary>
        public bool IsNewArrival
        {
            get { return _messageData.IsNewArrival; }
        }

        /// <summary>
        /// ヘッダーに含まれるメッセージIDだよ。
        /// </summary>
        public string HeaderMessageId
        {
            get { return _messageData.HeaderMessageId; }
        }

        /// <summary>
        /// 拡張フラグだよ。
        /// </summary>
        public ExFlag ExFlags
        {
            // Converted on each read through ExFlagUtil; the record keeps the data form written by
            // LocalMessageBuilder.ExFlags.
            get { return ExFlagUtil.ToExFlag(_messageData.ExFlags); }
        }

        /// <summary>
        /// 返信対象を示す値だよ。
        /// </summary>
        public string HeaderInReplyTo
        {
            get { return _messageData.HeaderInReplyTo; }
        }

        /// <summary>
        /// へッダーに含まれるReferences値だよ。
        /// </summary>
        public string HeaderReferences
        {
            get { return _messageData.HeaderReferences; }
        }

        /// <summary>
        /// 返信対象のメッセージIDだよ。
        /// </summary>
        public long ReferMessageId
        {
            get { return _messageData.ReferMessageId; }
        }

        /// <summary>
        /// 文字列型のメッセージIDだよ。
        /// </summary>
        public string StringMessageId
        {
            get { return _messageData.StringMessageId; }
        }

        /// <summary>
        /// メール送信ステータスだよ。
        /// </summary>
        public DeliveryStatus DeliveryStatus
        {
            get { return DeliveryStatusUtil.ToDeliveryStatus(_messageData.DeliveryStatus); }
        }

        /// <summary>
        /// メッセージサイズだよ。
        /// </summary>
        public int MessageSize
        {
            get { return _messageData.MessageSize; }
        }

        /// <summary>
        /// 受信ステータスだよ。
        /// </summary>
        public ReceiveStatus ReceiveStatus
        {
            get { return ReceiveStatusUtil.ToReceiveStatus(_messageData.ReceiveStatus); }
        }

        /// <summary>
        /// XVF専用に持っているアドレス情報だよ。
        /// </summary>
        public string XVFAddressInfo
        {
            get { return _messageData.XVFAddressInfo; }
        }

        /// <summary>
        /// メッセージのサブタイプを意味するだよ。
        /// </summary>
        public string ExtMessageType
        {
            get { return _messageData.ExtMessageType; }
        }

        /// <summary>
        /// メッセージの秘匿レベルだよ。
        /// </summary>
        public int Visibility
        {
            get { return _messageData.Visibility; }
        }

        /// <summary>
        /// ゴミ箱に移動した日時だよ。
        /// </summary>
        public long MoveToTrashDateTime
        {
            // Filled by LocalMessageBuilder.Build with the build time in Unix milliseconds and
            // returned as stored.
            get { return _messageData.MoveToTrashDateTime; }
        }

        /// <summary>
        /// BODYSTRUCTUREが取得済みかどうかだよ。
        /// </summary>
        public bool IsBodyStructureReceived
        {
            get { return _messageData.IsBodyStructureReceived; }
        }

        /// <summary>
        /// 機械学習に寄る情報で、重要メッセージである可能性だよ。
        /// 0: 重要でない
        /// 1: 重要
        /// -1: わからない
        /// </summary>
        public LikelyToBeRead LikelyToBeRead
        {
            // Converts the stored int; LocalMessageBuilder writes this field through its
            // FrequentlyRead method.
            get { return LikelyToBeReadUtil.ToLikelyToBeRead(_messageData.LikelyToBeRead); }
        }

        /// <summary>
        /// 復号済みのメール本文だよ。
        /// </summary>
        /// <returns>メール本文</returns>
        public Task<string> GetBodyDataAsync()
        {
            // Passes the whole record to the service and returns its task; the result is not
            // cached here, so each call asks the service again.
            return _localDataService.GetMessageBodyDataAsync(_messageData);
        }

        /// <summary>
        /// 復号前提のメール本文のサイズだよ。
        /// </summary>
        public int BodySize
        {
            // Set by SetBody, which also uses this value to decide whether HtmlInnerText is
            // derived.
            get { return _messageData.BodySize; }
        }

        /// <summary>
        /// Encode情報だよ。
        /// </summary>
        public TransferEncoding BodyEncoding
        {
            get { return TransferEncodingUtil.ToTransferEncoding(_messageData.BodyEncoding); }
        }

        /// <summary>
        /// BODY本文がブロークンしている場合は true だよ。
        /// </summary>
        public bool IsBodyBroken
        {
            get { return _messageData.IsBodyBroken; }
        }

        /// <summary>
        /// BODY に続く終了文字が存在しない場合は true だよ。
        /// </summary>
        public bool IsBodyBrokenTail
        {
            get { return _messageData.IsBodyBrokenTail; }
        }

        /// <summary>
        /// BODYを取得したかどうかだよ。
        /// </summary>
        public bool IsBodyReceived
        {
            get { return _messageData.IsBodyReceived; }
        }

        /// <summary>
        /// 復号済みのメール原文だよ。
        /// </summary>
        /// <returns>メール原文だよ。</returns>
        public Task<byte[]> GetBodyOriginalDataAsync()
        {
            // Only the message id goes to the service, not the record, so BodyOriginalData stored
            // by SetBody is not handed over by this call.
            return _localDataService.GetMessageBodyOriginalDataAsync(MessageId);
        }

        /// <summary>
        /// 原本メール格納場所だよ。
        /// </summary>
        public byte[] BodyLocation
        {
            // Returns the record's own array, so changes to its elements change the record.
            get { return _messageData.BodyLocation; }
        }

        /// <summary>
        /// 復号済みのメール本文のHTMLから、プレーンテキストにした本文だよ。
        /// </summary>
        /// <returns>メール本文のHTMLから、プレーンテキストにした本文だよ。</returns>
        public Task<string> GetHtmlInnerTextAsync()
        {
            // Returns the service's result for the record; SetBody is where the record's
            // HtmlInnerText field is filled.
            return _localDataService.GetHtmlInnerTextAsync(_messageData);
        }

        /// <summary>
        /// 宛先だよ。
        /// </summary>
        public AddressList To => new AddressList(_messageData.To);

        /// <summary>
        /// CCだよ。
        /// </summary>
        public AddressList Cc => new AddressList(_messageData.Cc);

        /// <summary>
        /// BCCだよ。
        /// </summary>
        public AddressList Bcc => new AddressList(_messageData.Bcc);

        /// <summary>
        /// Address情報からMD5暗号かされたHash情報だよ。
        /// </summary>
        public string AddressHash
        {
            // Computed once in LocalMessageBuilder.Build from the sorted, distinct addresses;
            // returned here as stored and not recomputed when addresses change.
            get { return _messageData.AddressHash; }
        }

        /// <summary>
        /// 添付ファイルだよ。
        /// </summary>
        public AttachmentList Attachment => new AttachmentList(_messageData.Attachment);

        /// <summary>
        /// 本文情報を更新するよだよ。
        /// </summary>
        public void SetBody(ContentType contentType,
            string bodyData,
            int bodySize,
            bool isBodyBroken,
            bool isBodyBrokenTail,
            bool isBodyReceived,
            byte[] bodyOriginalData)
        {
            // All body fields are overwritten together so size, flags and content describe the
            // same body; the content type is kept in data form.
            _messageData.ContentType = ContentTypeUtil.FromContentType(contentType);
            _messageData.BodyData = bodyData;
            _messageData.BodySize = bodySize;
            _messageData.IsBodyBroken = isBodyBroken;
            _messageData.IsBodyBrokenTail = isBodyBrokenTail;
            _messageData.IsBodyReceived = isBodyReceived;
            _messageData.BodyOriginalData = bodyOriginalData;

            // The test uses bodySize, not bodyData, so callers must keep them in step: a size of 0
            // with non-empty data still leaves HtmlInnerText empty.
            if (bodySize > 0)
            {
                // HTML is stripped with MessageBodyUtility first, then IHtmlUtil is resolved from
                // the dependency container to turn the result into plain text; a resolution
                // failure is not caught here, unlike in LocalMessageBuilder.CreateAddressHash.
                var messagestr = MessageBodyUtility.StripHtmlBody(bodyData);
                _messageData.HtmlInnerText = DependencyManager.Instance.Container.Resolve<IHtmlUtil>().ConvertHtmlToPlainText(messagestr);
            }
            else
            {
                // An empty string rather than null, so readers of HtmlInnerText get "" for a
                // message with no body.
                _messageData.HtmlInnerText = "";
            }
        }

        /// <summary>
        /// BodyBrokenを設定するよだよ。
        /// </summary>
        public void SetBodyBroken(bool isBodeyBroken)
        {
            // Changes only the broken flag; size, data and HtmlInnerText stay as they were.
            _messageData.IsBodyBroken = isBodeyBroken;
        }

        /// <summary>
        /// SentErrorCodeを設定するよだよ。
        /// </summary>
        public void SetSentErrorCode(int sentErrorCode)
        {
            // Only the error code changes; DeliveryStatus and other fields are left alone.
            _messageData.SentErrorCode = sentErrorCode;
        }

        /// <summary>
        /// 日付を設定するよだよ
        /// </summary>
        public void SetDate(long date)
        {
            // Overwrites the message date only; MoveToTrashDateTime, set in
            // LocalMessageBuilder.Build, is separate and not touched.
            _messageData.Date = date;
        }

        /// <summary>
        /// 実データを返すよ
        /// </summary>
        public Data.MessageData ToMessageData()
        {
            // The current record: the one last given to a constructor or Reload, including any
            // edits from SetBody and the other setters.
            return _messageData;
        }
    }
}

/*
 * Assembles a data-layer message record for one account through chained setters and turns it into
 * a LocalMessage on Build. Enum values are stored in data form through the matching Util
 * conversions, addresses are converted with ToAddressData, and To, Cc and Bcc are appended to
 * rather than replaced. Build fills two derived fields before wrapping: an MD5 digest of the
 * message's distinct addresses other than the account's own, and the current time in Unix
 * milliseconds. The record and the data service are passed to the built message, so setter calls
 * after Build change that message too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelriVo.Core.Common.Encryption;
using BelriVo.Core.Data;
using BelriVo.Core.Logging;
using BelriVo.Core.Utility;
using Unity;
using Unity.Exceptions;

using Data = BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// ローカルデータベースに保存するメッセージデータを作成して返す。
    /// </summary>
    public class LocalMessageBuilder : IMessageBuilder
    {
        /// <summary>
        /// Passed on to every message built here, for its asynchronous body reads.
        /// </summary>
        private ILocalDataService _localDataService { get; }
        /// <summary>
        /// Created once per builder; every setter writes into it and Build hands this same object
        /// to the message.
        /// </summary>
        private Data.MessageData _messageData { get; } = new MessageData();
        /// <summary>
        /// Kept so CreateHashContent can leave the account's own mail address out of the hash
        /// input.
        /// </summary>
        private IAccount _account { get; }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="account">アカウント情報</param>
        public LocalMessageBuilder(IAccount account)
            : this(
                  new LocalDataService(
                      EncryptionKeyProvider.Instance, Datastore.HtmlUtilityProxy.Instance),
                  account)
        {
        }

        /// <summary>
        /// コンストラクタ。バージョン管理のため、Internalにしている。
        /// </summary>
        /// <param name="localDataService">ローカルデータサービスだよ。</param>
        /// <param name="account">アカウント情報</param>
        internal LocalMessageBuilder(
            ILocalDataService localDataService,
            IAccount account)
        {
            // The account id is taken here and has no setter; a null account throws on this line.
            _localDataService = localDataService;
            _messageData.AccountId = account.AccountId;
            _account = account;
        }

        /// <summary>
        /// フォルダIDを指定します。
        /// </summary>
        /// <param name="value">フォルダID</param>
        public IMessageBuilder FolderId(long value)
        {
            _messageData.FolderId = value;
            return this;
        }

        /// <summary>
        /// 日添えを指定します。
        /// </summary>
        /// <param name="value">日時</param>
        public IMessageBuilder Date(long value)
        {
            // Stored as given with no conversion, unlike MoveToTrashDateTime, which Build fills
            // from the clock.
            _messageData.Date = value;
            return this;
        }

        /// <summary>
        /// 件名を指定します。
        /// </summary>
        /// <param name="value">件名</param>
        public IMessageBuilder Subject(string value)
        {
            _messageData.Subject = value;
            return this;
        }

        /// <summary>
        /// 送信者を指定します。
        /// </summary>
        /// <param name="value">送信者情報</param>
        public IMessageBuilder From(IAddress value)
        {
            // A null sender is ignored, so a From set earlier is kept rather than cleared;
            // CreateHashContent tolerates a From that stays null.
            if (value != null)
            {
                _messageData.From = value.ToAddressData();
            }
            return this;
        }

        /// <summary>
        /// 本文プレビューテキストを指定します。
        /// </summary>
        /// <param name="value">本文プレビューテキスト</param>
        public IMessageBuilder BodyPreview(string value)
        {
            _messageData.BodyPreview = value;
            return this;
        }

        /// <summary>
        /// コンテンツ種別を指定します。
        /// </summary>
        /// <param name="value">コンテンツ種別</param>
        public IMessageBuilder ContentType(ContentType value)
        {
            // Stored in data form; LocalMessage.ContentType converts it back on read.
            _messageData.ContentType = ContentTypeUtil.FromContentType(value);
            return this;
        }

        /// <summary>
        /// 返信先を指定します。
        /// </summary>
        /// <param name="value">返信先</param>
        public IMessageBuilder ReplyTo(IAddress value)
        {
            // Same rule as From: null leaves any earlier reply-to address in place.
            if (value != null)
            {
                _messageData.ReplyTo = value.ToAddressData();
            }
            return this;
        }

        /// <summary>
        /// メール本文の文字コードを指定します。
        /// </summary>
        /// <param name="value">メール本文の文字コード</param>
        public IMessageBuilder Charset(Charset value)
        {
            _messageData.Charset = CharsetUtil.FromCharset(value);
            return this;
        }

        /// <summary>
        /// 重要フラグを指定します。
        /// </summary>
        /// <param name="value">重要フラグ</param>
        public IMessageBuilder Importance(int value)
        {
            _messageData.Importance = value;
            return this;
        }

        /// <summary>
        /// メールフラグを指定します。
        /// </summary>
        /// <param name="value">メールフラグ</param>
        public IMessageBuilder Flag(bool value)
        {
            _messageData.Flag = value;
            return this;
        }

        /// <summary>
        /// 状態を指定します。
        /// </summary>
        /// <param name="value">状態</param>
        public IMessageBuilder Status(MessageStatus value)
        {
            // Converted with MessageStatusUtil; LocalMessage.Status applies the reverse
            // conversion.
            _messageData.Status = MessageStatusUtil.FromMessageStatus(value);
            return this;
        }

        /// <summary>
        /// Protectedを指定します。
        /// </summary>
        /// <param name="value">Protected</param>
        public IMessageBuilder Protected(bool value)
        {
            _messageData.Protected = value;
            return this;
        }

        /// <summary>
        /// 未読を指定します。
        /// </summary>
        /// <param name="value">未読</param>
        public IMessageBuilder Read(bool value)
        {
            _messageData.Read = value;
            return this;
        }

        /// <summary>
        /// MessageTypeを指定します。
        /// </summary>
        /// <param name="value">MessageType</param>
        public IMessageBuilder MessageType(MessageType value)
        {
            _messageData.MessageType = MessageTypeUtil.FromMessageType(value);
            return this;
        }

        /// <summary>
        /// IsRemovedを指定します。
        /// </summary>
        /// <param name="value">IsRemoved</param>
        public IMessageBuilder IsRemoved(bool value)
        {
            _messageData.IsRemoved = value;
            return this;
        }

        /// <summary>
        /// Uidを指定します。
        /// </summary>
        /// <param name="value">Uid</param>
        public IMessageBuilder Uid(long value)
        {
            _messageData.Uid = value;
            return this;
        }

        /// <summary>
        /// メッセージサイファを指定します。
        /// </summary>
        /// <param name="value">MessageKind</param>
        public IMessageBuilder MessageKind(MessageKind value)
        {
            // Stored in data form; LocalMessage.MessageKind converts it back on read.
            _messageData.MessageKind = MessageKindUtil.FromMessageKind(value);
            return this;
        }

        /// <summary>
        /// UserIdを指定します。
        /// </summary>
        /// <param name="value">UserId</param>
        public IMessageBuilder UserId(string value)
        {
            _messageData.UserId = value;
            return this;
        }

        /// <summary>
        /// 送信失敗エラーコードを指定します。
        /// </summary>
        /// <param name="value">送信失敗エラーコード</param>
        public IMessageBuilder SentErrorCode(int value)
        {
            _messageData.SentErrorCode = value;
            return this;
        }

        /// <summary>
        /// 新着メールを指定します。
        /// </summary>
        /// <param name="value">新着メール</param>
        public IMessageBuilder IsNewArrival(bool value)
        {
            _messageData.IsNewArrival = value;
            return this;
        }

        /// <summary>
        /// ヘッダーに含まれるメッセージIDを指定します。
        /// </summary>
        /// <param name="value">ヘッダーに含まれるメッセージID</param>
        public IMessageBuilder HeaderMessageId(string value)
        {
            _messageData.HeaderMessageId = value;
            return this;
        }

        /// <summary>
        /// 拡張フラグを指定します。
        /// </summary>
        /// <param name="value">拡張フラグ</param>
        public IMessageBuilder ExFlags(ExFlag value)
        {
            _messageData.ExFlags = ExFlagUtil.FromExFlag(value);
            return this;
        }

        /// <summary>
        /// 返信対象を指定します。
        /// </summary>
        /// <param name="value">返信対象</param>
        public IMessageBuilder HeaderInReplyTo(string value)
        {
            _messageData.HeaderInReplyTo = value;
            return this;
        }

        /// <summary>
        /// ヘッダーに含まれるReferencesを指定します。
        /// </summary>
        /// <param name="value">ヘッダーに含まれるReferences</param>
        public IMessageBuilder HeaderReferences(string value)
        {
            _messageData.HeaderReferences = value;
            return this;
        }

        /// <summary>
        /// 返信対象のメッセージIDを指定します。
        /// </summary>
        /// <param name="value">返信対象のメッセージID</param>
        public IMessageBuilder ReferMessageId(long value)
        {
            _messageData.ReferMessageId = value;
            return this;
        }

        /// <summary>
        /// string型のメッセージIDを指定します。
        /// </summary>
        /// <param name="value">string型のメッセージID</param>
        public IMessageBuilder StringMessageId(string value)
        {
            _messageData.StringMessageId = value;
            return this;
        }

        /// <summary>
        /// メール送信ステータスを指定します。
        /// </summary>
        /// <param name="value">メール送信ステータス</param>
        public IMessageBuilder DeliveryStatus(DeliveryStatus value)
        {
            _messageData.DeliveryStatus = DeliveryStatusUtil.FromDeliveryStatus(value);
            return this;
        }

        /// <summary>
        /// メッセージサイズを指定します。
        /// </summary>
        /// <param name="value">メッセージサイズ</param>
        public IMessageBuilder MessageSize(int value)
        {
            _messageData.MessageSize = value;
            return this;
        }

        /// <summary>
        /// 受信ステータスを指定します。
        /// </summary>
        /// <param name="value">受信ステータス</param>
        public IMessageBuilder ReceiveStatus(ReceiveStatus value)
        {
            _messageData.ReceiveStatus = ReceiveStatusUtil.FromReceiveStatus(value);
            return this;
        }

        /// <summary>
        /// XVF専用に持っているアドレス情報を指定します。
        /// </summary>
        /// <param name="value">XVF専用に持っているアドレス情報</param>
        public IMessageBuilder XVFAddressInfo(string value)
        {
            _messageData.XVFAddressInfo = value;
            return this;
        }

        /// <summary>
        /// メッセージのサブタイプを意味するを指定します。
        /// </summary>
        /// <param name="value">メッセージのサブタイプを意味するフ</param>
        public IMessageBuilder ExtMessageType(string value)
        {
            _messageData.ExtMessageType = value;
            return this;
        }

        /// <summary>
        /// メッセージの秘匿レベルを指定します。
        /// </summary>
        /// <param name="value">メッセージの秘匿レベル</param>
        public IMessageBuilder Visibility(int value)
        {
            _messageData.Visibility = value;
            return this;
        }

        /// <summary>
        /// BODYSTRUCTUREが取得済みかどうかを指定します。
        /// </summary>
        /// <param name="value">BODYSTRUCTURE情報</param>
        public IMessageBuilder IsBodyStructureReceived(bool value)
        {
            _messageData.IsBodyStructureReceived = value;
            return this;
        }

        /// <summary>
        /// 機械学習に寄る情報で、重要メッセージである可能性を指定します。
        /// 0: 重要でない
        /// 1: 重要
        /// -1: わからない
        /// </summary>
        /// <param name="value">機械学習に寄る情報で、重要メッセージである可能性</param>
        public IMessageBuilder FrequentlyRead(int value)
        {
            // Writes the LikelyToBeRead field, which LocalMessage.LikelyToBeRead reads back; the
            // values follow the 0, 1, -1 scheme in the summary.
            _messageData.LikelyToBeRead = value;
            return this;
        }

        /// <summary>
        /// 復号済みのメール本文を指定します。
        /// </summary>
        /// <param name="value">復号済みのメール本文</param>
        public IMessageBuilder BodyData(string value)
        {
            // Stored directly; unlike LocalMessage.SetBody, nothing here derives HtmlInnerText, so
            // that must be set through HtmlInnerText if needed.
            _messageData.BodyData = value;
            return this;
        }

        /// <summary>
        /// 復号前提のメール本文のサイズを指定します。
        /// </summary>
        /// <param name="value">復号前提のメール本文のサイズ</param>
        public IMessageBuilder BodySize(int value)
        {
            // Independent of BodyData; the builder does not check that they agree, though
            // LocalMessage.SetBody uses the size to decide whether to derive HtmlInnerText.
            _messageData.BodySize = value;
            return this;
        }

        /// <summary>
        /// Encode情報指定します。
        /// </summary>
        /// <param name="value">Encode情報</param>
        public IMessageBuilder BodyEncoding(TransferEncoding value)
        {
            // Stored in data form; LocalMessage.BodyEncoding converts it back.
            _messageData.BodyEncoding = TransferEncodingUtil.FromTransferEncoding(value);
            return this;
        }

        /// <summary>
        /// BODY本文がブロークンしている場合は true を指定します。
        /// </summary>
        /// <param name="value">BODY本文がブロークンしている場合は true</param>
        public IMessageBuilder IsBodyBroken(bool value)
        {
            _messageData.IsBodyBroken = value;
            return this;
        }

        /// <summary>
        /// BODY に続く終了文字が存在しない場合は true を指定します。
        /// </summary>
        /// <param name="value">BODY に続く終了文字が存在しない場合は true</param>
        public IMessageBuilder IsBodyBrokenTail(bool value)
        {
            _messageData.IsBodyBrokenTail = value;
            return this;
        }

        /// <summary>
        /// BODYを取得したかどうかを指定します。
        /// </summary>
        /// <param name="value">BODYを取得したかどうか</param>
        public IMessageBuilder IsBodyReceived(bool value)
        {
            _messageData.IsBodyReceived = value;
            return this;
        }

        /// <summary>
        /// 復号済みのメール原文を指定します。
        /// </summary>
        /// <param name="value">復号済みのメール原文</param>
        public IMessageBuilder BodyOriginalData(byte[] value)
        {
            // Stores the array reference itself, so later changes to its elements show in the
            // record.
            _messageData.BodyOriginalData = value;
            return this;
        }

        /// <summary>
        /// 原本メール格納場所を指定します。
        /// </summary>
        /// <param name="value">原本メール格納場所</param>
        public IMessageBuilder BodyLocation(byte[] value)
        {
            // Same as BodyOriginalData: the caller's array is stored, not copied here.
            _messageData.BodyLocation = value;
            return this;
        }

        /// <summary>
        /// 復号済みのメール本文のHTMLから、プレーンテキストにした本文を指定します。
        /// </summary>
        /// <param name="value">復号済みのメール本文のHTMLから、プレーンテキストにした本文</param>
        public IMessageBuilder HtmlInnerText(string value)
        {
            _messageData.HtmlInnerText = value;
            return this;
        }

        /// <summary>
        /// 宛先を追加します。
        /// </summary>
        /// <param name="address">宛先アドレス</param>
        public IMessageBuilder AddTo(IAddress address)
        {
            // Null addresses are skipped; duplicates are kept in the list, and only the hash input
            // removes them.
            if (address != null)
            {
                // Appends to the record's existing To list; calling AddTo twice with the same
                // address stores it twice.
                _messageData.To.Add(address.ToAddressData());
            }
            return this;
        }

        /// <summary>
        /// CCを追加します。
        /// </summary>
        /// <param name="address">CCアドレス</param>
        public IMessageBuilder AddCc(IAddress address)
        {
            if (address != null)
            {
                // Same rule as AddTo: nulls skipped, duplicates kept.
                _messageData.Cc.Add(address.ToAddressData());
            }
            return this;
        }

        /// <summary>
        /// BCCを追加します。
        /// </summary>
        /// <param name="address">BCCアドレス</param>
        public IMessageBuilder AddBcc(IAddress address)
        {
            if (address != null)
            {
                // Bcc addresses also feed the hash input, so they count toward AddressHash.
                _messageData.Bcc.Add(address.ToAddressData());
            }
            return this;
        }

        /// <summary>
        /// Hashを計算するための文字列を作るよ
        /// </summary>
        /// <returns>Hashを計算するための文字列</returns>
        internal string CreateHashContent()
        {
            // From goes in first even when null; the null is dropped below by the null-conditional
            // FormattedAddress and the emptiness filter.
            var addrs = new List<AddressData>()
            {
                _messageData.From,
            };
            addrs.AddRange(_messageData.To);
            addrs.AddRange(_messageData.Cc);
            addrs.AddRange(_messageData.Bcc);
            // Example: From "A", To "B" and "A", Cc "own", account address "OWN". Formatted values
            // A, B, A, own; the lowercased account address "own" removes the Cc; Distinct leaves A
            // and B; sorting gives "A;B". Only the account address is lowercased, so an own
            // address formatted with capitals is not removed. Sorting makes the result independent
            // of the order addresses were added.
            var distinctedAddrs = addrs.
                Select(arg => arg?.FormattedAddress).
                Where(arg => !string.IsNullOrEmpty(arg)).
                Where(arg => arg != _account.MailAddress?.ToLower()).
                Distinct().
                OrderBy(arg => arg);

            // Joined with ";" and no trailing separator; when no address remains the result is the
            // empty string.
            return string.Join(";", distinctedAddrs);
        }

        /// <summary>
        /// アドレスのHashを作ります。
        /// </summary>
        /// <returns>アドレスのHash</returns>
        internal string CreateAddressHash()
        {
            // Only ResolutionFailedException is caught: it is logged and the hash becomes "",
            // while a resolved null IMDUtil yields a null hash through md?.
            try
            {
                var md = Dependency.DependencyManager.Instance.Container.Resolve<IMDUtil>();
                // UTF-8 encoding means the same address text always gives the same input bytes,
                // and so the same digest.
                byte[] inputData = System.Text.Encoding.UTF8.GetBytes(CreateHashContent());
                return md?.MakeMD5Digest(inputData);
            }
            catch (ResolutionFailedException e)
            {
                Logging.Logging.Error(nameof(LocalMessageBuilder), e.ToString(), null);
                return "";
            }
        }

        /// <summary>
        /// 添付ファイルを追加します。
        /// </summary>
        /// <param name="attachment">添付ファイル</param>
        public IMessageBuilder AddAttachment(IAttachment attachment)
        {
            // Each call appends one converted attachment; no duplicates are removed.
            _messageData.Attachment.Add(attachment.ToAttachmentData());

            return this;
        }

        /// <summary>
        /// Build することで、新たなメッセージを返します。
        /// </summary>
        /// <returns>新たなメッセージ</returns>
        public IMessage Build()
        {
            // The hash is computed from whatever addresses are set at this moment, so addresses
            // added after Build are not reflected until Build runs again.
            _messageData.AddressHash = CreateAddressHash();
            // 作成時の日時を取得して情報として格納
            _messageData.MoveToTrashDateTime = DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(DateTime.Now);

            // The internal constructor reuses this builder's service and receives the builder's
            // own record, so builder and message keep sharing it.
            return new LocalMessage(_localDataService, _messageData);
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BelriVo.Core.Data.Models;
using Realms;

namespace BelriVo.Core.Data
{
    /// <summary>
    /// One stored message with its addresses and attachments; the folder and filters that hold it
    /// are found through the backlinks.
    /// </summary>
    [Preserve(AllMembers = true)]
    class MessageObject : RealmObject
    {
        [PrimaryKey]
        [Preserve]
        internal long MessageId { get; set; }

        private long _folderId;

        /// <summary>The folder that holds the message: a move changes the holder, not this value.</summary>
        [Ignored]
        internal long FolderId { get => Owners?.FirstOrDefault()?.FolderId ?? _folderId; set => _folderId = value; }

        [Preserve]
        internal long Date { get; set; }

        [Preserve]
        internal string Subject { get; set; }

        [Preserve]
        internal AddressObject From { get; set; }

        [Preserve]
        internal IList<AddressObject> To { get; }

        [Preserve]
        internal IList<AddressObject> Cc { get; }

        [Preserve]
        internal IList<AddressObject> Bcc { get; }

        [Preserve]
        internal string BodyPreview { get; set; }

        [Preserve]
        internal int ContentType { get; set; }

        [Preserve]
        internal AddressObject ReplyTo { get; set; }

        [Preserve]
        internal int Charset { get; set; }

        [Preserve]
        internal int Importance { get; set; }

        [Preserve]
        internal bool Flag { get; set; }

        [Preserve]
        internal int Status { get; set; }

        [Preserve]
        internal bool Protected { get; set; }

        [Preserve]
        internal bool Read { get; set; }

        [Preserve]
        internal int MessageType { get; set; }

        [Preserve]
        internal bool IsRemoved { get; set; }

        [Preserve]
        internal long Uid { get; set; }

        [Preserve]
        internal IList<AttachmentObject> Attachment { get; }

        [Preserve]
        internal int MessageKind { get; set; }

        [Preserve]
        internal int AccountId { get; set; }

        [Preserve]
        internal string UserId { get; set; }

        [Preserve]
        internal int SentErrorCode { get; set; }

        [Preserve]
        internal bool IsNewArrival { get; set; }

        [Preserve]
        internal string HeaderMessageId { get; set; }

        [Preserve]
        internal int ExFlags { get; set; }

        [Preserve]
        internal string HeaderInReplyTo { get; set; }

        [Preserve]
        internal string HeaderReferences { get; set; }

        [Preserve]
        internal long ReferMessageId { get; set; }

        [Preserve]
        internal string StringMessageId { get; set; }

        [Preserve]
        internal int DeliveryStatus { get; set; }

        [Preserve]
        internal int MessageSize { get; set; }

        [Preserve]
        internal int ReceiveStatus { get; set; }

        [Preserve]
        internal string XVFAddressInfo { get; set; }

        [Preserve]
        internal string ExtMessageType { get; set; }

        [Preserve]
        internal int Visibility { get; set; }

        [Preserve]
        internal long MoveToTrashDateTime { get; set; }

        [Preserve]
        internal bool IsBodyStructureReceived { get; set; }

        [Preserve]
        internal int LikelyToBeRead { get; set; }

        [Preserve]
        internal string BodyData { get; set; }

        [Preserve]
        internal string BodyDataUrl { get; set; }

        [Preserve]
        internal int BodySize { get; set; }

        [Preserve]
        internal int BodyEncoding { get; set; }

        [Preserve]
        internal bool IsBodyBroken { get; set; }

        [Preserve]
        internal bool IsBodyBrokenTail { get; set; }

        [Preserve]
        internal bool IsBodyReceived { get; set; }

        [Preserve]
        internal string BodyOriginalDataUrl { get; set; }

        [Preserve]
        internal byte[] BodyLocation { get; set; }

        [Preserve]
        internal string HtmlInnerText { get; set; }

        [Preserve]
        internal string AddressHash { get; set; }

        [Preserve]
        internal int SearchTextSize { get; set; }

        [Preserve]
        internal SearchTextTableObject SearchTable { get; set; }

        [Preserve]
        [Backlink(nameof(FolderObject.Messages))]
        public IQueryable<FolderObject> Owners { get; }

        [Preserve]
        [Backlink(nameof(FilterObject.Messages))]
        public IQueryable<FilterObject> FilterOwners { get; }

        public MessageObject() { }

        /// <summary>Preview length in characters.</summary>
        const int BodyPreviewLength = 200;

        /// <summary>
        /// Builds the object from the data and puts it into the folder's message list, which adds it
        /// to the folder's realm. The body goes to new files; the search text is set by the caller.
        /// </summary>
        internal MessageObject(MessageData data, FolderObject folder)
        {
            MessageId = data.MessageId;
            FolderId = folder.FolderId;
            Date = data.Date;
            Subject = data.Subject;
            From = data.From != null ? new AddressObject(data.From) : null;
            ReplyTo = data.ReplyTo != null ? new AddressObject(data.ReplyTo) : null;
            BodyPreview = data.BodyPreview;
            ContentType = data.ContentType;
            Charset = data.Charset;
            Importance = data.Importance;
            Flag = data.Flag;
            Status = data.Status;
            Protected = data.Protected;
            Read = data.Read;
            MessageType = data.MessageType;
            IsRemoved = data.IsRemoved;
            Uid = data.Uid;
            MessageKind = data.MessageKind;
            AccountId = data.AccountId;
            UserId = data.UserId;
            SentErrorCode = data.SentErrorCode;
            IsNewArrival = data.IsNewArrival;
            HeaderMessageId = data.HeaderMessageId;
            ExFlags = data.ExFlags;
            HeaderInReplyTo = data.HeaderInReplyTo;
            HeaderReferences = data.HeaderReferences;
            ReferMessageId = data.ReferMessageId;
            StringMessageId = data.StringMessageId;
            DeliveryStatus = data.DeliveryStatus;
            MessageSize = data.MessageSize;
            ReceiveStatus = data.ReceiveStatus;
            XVFAddressInfo = data.XVFAddressInfo;
            ExtMessageType = data.ExtMessageType;
            Visibility = data.Visibility;
            MoveToTrashDateTime = data.MoveToTrashDateTime;
            IsBodyStructureReceived = data.IsBodyStructureReceived;
            LikelyToBeRead = data.LikelyToBeRead;
            BodyDataUrl = LocalStorageUtility.WriteString(data.BodyData);
            BodyOriginalDataUrl = LocalStorageUtility.WriteBytes(data.BodyOriginalData);
            BodySize = data.BodySize;
            BodyEncoding = data.BodyEncoding;
            IsBodyBroken = data.IsBodyBroken;
            IsBodyBrokenTail = data.IsBodyBrokenTail;
            IsBodyReceived = data.IsBodyReceived;
            BodyLocation = data.BodyLocation;
            AddressHash = data.AddressHash;
            foreach (var a in data.To) To.Add(new AddressObject(a));
            foreach (var a in data.Cc) Cc.Add(new AddressObject(a));
            foreach (var a in data.Bcc) Bcc.Add(new AddressObject(a));
            foreach (var a in data.Attachment) Attachment.Add(new AttachmentObject(a));
            if (BodyPreview == null)
            {
                BodyPreview = MakePreview(ContentType == (int)MessageData.ContentTypes.Html ? data.HtmlInnerText : data.BodyData);
            }
            folder.Messages.Add(this);
        }

        /// <summary>
        /// Copies the stored message out. MinimumLoad leaves Cc, Bcc and the attachments out;
        /// LimitedLoadDistributionData leaves the attachments out; LoadBodyData reads the body files.
        /// </summary>
        internal MessageData ToMessageData(MessageLoadOptionData option = null)
        {
            var data = new MessageData
            {
                MessageId = MessageId, FolderId = FolderId, Date = Date, Subject = Subject,
                From = From?.ToAddressData(), ReplyTo = ReplyTo?.ToAddressData(), BodyPreview = BodyPreview,
                ContentType = ContentType, Charset = Charset, Importance = Importance, Flag = Flag, Status = Status,
                Protected = Protected, Read = Read, MessageType = MessageType, IsRemoved = IsRemoved, Uid = Uid,
                MessageKind = MessageKind, AccountId = AccountId, UserId = UserId, SentErrorCode = SentErrorCode,
                IsNewArrival = IsNewArrival, HeaderMessageId = HeaderMessageId, ExFlags = ExFlags,
                HeaderInReplyTo = HeaderInReplyTo, HeaderReferences = HeaderReferences, ReferMessageId = ReferMessageId,
                StringMessageId = StringMessageId, DeliveryStatus = DeliveryStatus, MessageSize = MessageSize,
                ReceiveStatus = ReceiveStatus, XVFAddressInfo = XVFAddressInfo, ExtMessageType = ExtMessageType,
                Visibility = Visibility, MoveToTrashDateTime = MoveToTrashDateTime,
                IsBodyStructureReceived = IsBodyStructureReceived, LikelyToBeRead = LikelyToBeRead,
                BodyDataUrl = BodyDataUrl, BodySize = BodySize, BodyEncoding = BodyEncoding, IsBodyBroken = IsBodyBroken,
                IsBodyBrokenTail = IsBodyBrokenTail, IsBodyReceived = IsBodyReceived,
                BodyOriginalDataUrl = BodyOriginalDataUrl, BodyLocation = BodyLocation,
                HtmlInnerText = HtmlInnerText, AddressHash = AddressHash,
            };
            data.To.AddRange(To.Select(arg => arg.ToAddressData()));
            if (option?.MinimumLoad != true)
            {
                data.Cc.AddRange(Cc.Select(arg => arg.ToAddressData()));
                data.Bcc.AddRange(Bcc.Select(arg => arg.ToAddressData()));
                if (option?.LimitedLoadDistributionData != true)
                {
                    data.Attachment.AddRange(Attachment.Select(arg => arg.ToAttachmentData()));
                }
            }
            if (option?.LoadBodyData == true)
            {
                data.BodyData = BodyData ?? LocalStorageUtility.GetString(BodyDataUrl);
                data.BodyOriginalData = LocalStorageUtility.GetBytes(BodyOriginalDataUrl);
            }
            return data;
        }

        /// <summary>Writes the search text of a message into the given search realm.</summary>
        internal static void SetSearchText(RealmWrapper searchRealm, long messageId, string text, int contentType)
        {
            searchRealm.Write(() =>
            {
                var o = searchRealm.Find<SearchTextObject>(messageId);
                if (o == null)
                {
                    searchRealm.Add(new SearchTextObject { MessageId = messageId, SearchText = text, ContentType = contentType });
                }
                else
                {
                    o.SearchText = text;
                    o.ContentType = contentType;
                }
            });
        }

        /// <summary>
        /// Writes this message's search text; a message without a search table is given one first.
        /// </summary>
        internal void SetSearchText(RealmWrapper realm, string text, int contentType, ICalculateSearchTableSize method)
        {
            if (SearchTable == null)
            {
                SearchTable = DatabaseManager.GetSearchTable(realm, method);
                method.IncreaseSearchTextSize(this);
            }
            using (var searchRealm = new SearchTextRealmFactory(SearchTable.SearchTableId).GetInstance())
            {
                SetSearchText(searchRealm, MessageId, text, contentType);
            }
        }

        /// <summary>
        /// Sets the received body: the new files' urls replace the old ones, which are added to
        /// oldUrls for deletion after the commit.
        /// </summary>
        internal void SetMessageBody(RealmWrapper realm, MessageData body, List<string> oldUrls, ICalculateSearchTableSize method)
        {
            oldUrls.Add(BodyDataUrl);
            oldUrls.Add(BodyOriginalDataUrl);
            ContentType = body.ContentType;
            BodyData = null;
            BodyDataUrl = LocalStorageUtility.WriteString(body.BodyData);
            BodyOriginalDataUrl = LocalStorageUtility.WriteBytes(body.BodyOriginalData);
            BodySize = body.BodySize;
            IsBodyBroken = body.IsBodyBroken;
            IsBodyBrokenTail = body.IsBodyBrokenTail;
            IsBodyReceived = body.IsBodyReceived;
            var text = ContentType == (int)MessageData.ContentTypes.Html ? body.HtmlInnerText : body.BodyData;
            SearchTextSize = text != null ? System.Text.Encoding.UTF8.GetByteCount(text) : 0;
            SetSearchText(realm, text, ContentType, method);
            BodyPreview = MakePreview(text);
        }

        /// <summary>Sets the preview from the stored body (its plain text for HTML).</summary>
        internal void SetBodyPreview()
        {
            BodyPreview = MakePreview(ContentType == (int)MessageData.ContentTypes.Html
                ? GetHtmlInnterText()
                : BodyData ?? LocalStorageUtility.GetString(BodyDataUrl));
        }

        /// <summary>The plain text of the body as kept in the message's search table.</summary>
        internal string GetHtmlInnterText()
        {
            if (SearchTable == null)
            {
                return null;
            }
            using (var searchRealm = new SearchTextRealmFactory(SearchTable.SearchTableId).GetInstance())
            {
                return searchRealm.Find<SearchTextObject>(MessageId)?.SearchText;
            }
        }

        /// <summary>Removes the message with the addresses and attachments it owns.</summary>
        internal void RemoveFromRealm(RealmWrapper realm)
        {
            var addresses = To.Concat(Cc).Concat(Bcc).Concat(new[] { From, ReplyTo }).Where(arg => arg != null).ToList();
            var attachments = Attachment.ToList();
            realm.Remove(this);
            addresses.ForEach(realm.Remove);
            attachments.ForEach(realm.Remove);
        }

        static string MakePreview(string text)
        {
            if (text == null)
            {
                return null;
            }
            text = Regex.Replace(text, @"\s+", " ").Trim();
            return text.Length > BodyPreviewLength ? text.Substring(0, BodyPreviewLength) : text;
        }
    }
}

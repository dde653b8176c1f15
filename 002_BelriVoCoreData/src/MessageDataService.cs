/*
 * Plain data classes that carry messages, addresses, attachments, folders, filters, settings, sync
 * records and device details between the data layer and its callers. Alongside them are ToInt
 * extensions that turn RealmAddressType, RealmAttachmentType and RealmFieldType into their
 * underlying integers, matching the int properties these classes use for enum-like fields.
 * FlagsContainer and SentResultContainer fix their ids in the constructor and leave every other
 * field nullable.
 */
using System;
using System.Collections.Generic;
using Realms.Exceptions;
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data
{
    internal static class RealmAddressTypeUtil
    {
        /// <summary>
        /// A bare cast, so the result is the member's declared number: a member declared as 2
        /// yields 2. Renumbering RealmAddressType changes every value produced here.
        /// </summary>
        internal static int ToInt(this RealmAddressType self)
        {
            return (int)self;
        }
    }

    internal static class RealmAttachmentTypeUtil
    {
        /// <summary>
        /// Same bare cast for RealmAttachmentType.
        /// </summary>
        internal static int ToInt(this RealmAttachmentType self)
        {
            return (int)self;
        }
    }

    /// <summary>
    /// AddressDataComparer can test equality on any chosen subset of these five fields.
    /// </summary>
    public class AddressData
    {
        #region Public
        public int AddressType { get; set; }

        public string DisplayName { get; set; }

        public string Address { get; set; }

        public string FormattedAddress { get; set; }

        public int AddressFormat { get; set; }
        #endregion
    }

    public class AttachmentData
    {
        #region Public
        public string Url { get; set; }

        public int Size { get; set; }

        public int SourceSize { get; set; }

        public string FileName { get; set; }

        public int Type { get; set; }

        public string ContentId { get; set; }

        public int Encoding { get; set; }

        public bool IsSizeOver { get; set; }

        public bool IsReceived { get; set; }

        public string MimeType { get; set; }

        public int StorageType { get; set; }

        public byte[] Location { get; set; }
        #endregion
    }

    public class AutoReSendInfoData
    {
        public long MessageId { get; set; }

        public long RegisteredTime { get; set; }

        public int RetriesNum { get; set; }

        public int JobId { get; set; }

        public int SendType { get; set; }

        public string SequenceNumber { get; set; }
    }

    public class BackupInfoData
    {
        public long TargetLastUpdateDate { get; set; }
        public double BackupSize { get; set; }

        public bool NeedNotifyShouldReduceMailData { get; set; }
    }

    /// <summary>
    /// Size is ulong, so it cannot hold a negative value.
    /// </summary>
    public class DatabaseInformationData
    {
        public string Path { get; set; }

        public ulong Size { get; set; }
    }

    /// <summary>
    /// Has the same two properties as DeviceInformationData, but the types are unrelated, so
    /// neither can be used where the other is expected.
    /// </summary>
    public class DeviceInformationContainer
    {
        public string Line1Number { get; set; }

        public string SubscriberId { get; set; }
    };

    public class DeviceInformationData
    {
        public string Line1Number { get; set; }

        public string SubscriberId { get; set; }
    }

    internal static class RealmFieldTypeExtension
    {
        /// <summary>
        /// Bare cast of RealmFieldType to its declared number.
        /// </summary>
        internal static int ToInt(this RealmFieldType type)
        {
            return (int)type;
        }
    }

    /// <summary>
    /// One leaf test inside a filter's condition tree. Every value is nullable, so only the ones a
    /// condition uses need to be set. LongListValue is internal, so code outside this assembly can
    /// fill the other values but not the id list.
    /// </summary>
    public class FieldConditionData
    {
        #region Public
        public int? FieldType { get; set; }

        public int? FieldValueType { get; set; }

        public bool? boolValue { get; set; }

        public string stringValue { get; set; }

        public int? intValue { get; set; }

        internal IEnumerable<long> LongListValue { get; set; }
        #endregion Public
    }

    public class FilterData
    {
        #region Public
        public int FilterId { get; set; }

        public string FilterName { get; set; }

        /// <summary>
        /// Root of the condition tree built from OperateConditionData nodes.
        /// </summary>
        public OperateConditionData OperateCondition { get; set; }

        public bool IsMailGroupMode { get; set; }

        public bool Editable { get; set; }
        #endregion Public
    }

    public class FilterMessageData
    {
        public int FilterId { get; set; }

        public int UnreadCount { get; set; }
    }

    /// <summary>
    /// The three ids are fixed when the object is built. Flag, Status and Read are nullable, so a
    /// container can carry any subset of them, with null for those not supplied.
    /// </summary>
    public class FlagsContainer
    {
        public int AccountId { get; }
        public long MessageId { get; }
        public long FolderId { get; }

        public bool? Flag { get; set; }

        public int? Status { get; set; }

        public bool? Read { get; set; }

        public FlagsContainer(int accountId, long messageId, long folderId)
        {
            AccountId = accountId;
            MessageId = messageId;
            FolderId = folderId;
        }
    }

    public class FolderData
    {
        public long FolderId { get; set; }

        public string FolderName { get; set; }

        public int FolderType { get; set; }

        public int RemoteUnreadCount { get; set; }

        public int AccountId { get; set; }

        public long UidValidity { get; set; }

        public bool IsMailGroupMode { get; set; }
    }

    public class MailGroupData
    {
        public MessageData LatestMessage { get; set; }

        public bool HasUnreadMessage { get; set; }
    }

    public class CreateResultData
    {
        public MessageData msgData { get; set; }
    }

    /// <summary>
    /// To, Cc, Bcc and Attachment are get-only lists created empty with the object. They are never
    /// null, and callers add to them rather than assign new lists.
    /// </summary>
    public class MessageData
    {
        /// <summary>Values of ContentType: 0 plain text, 1 HTML.</summary>
        public enum ContentTypes { Text, Html }

        public long MessageId { get; set; }

        public long FolderId { get; set; }

        public long Date { get; set; }

        public string Subject { get; set; }

        public AddressData From { get; set; }

        public List<AddressData> To { get; } = new List<AddressData>();

        public List<AddressData> Cc { get; } = new List<AddressData>();

        public List<AddressData> Bcc { get; } = new List<AddressData>();

        public string BodyPreview { get; set; }

        public int ContentType { get; set; }

        public AddressData ReplyTo { get; set; }

        public int Charset { get; set; }

        public int Importance { get; set; }

        public bool Flag { get; set; }

        public int Status { get; set; }

        public bool Protected { get; set; }

        public bool Read { get; set; }

        public int MessageType { get; set; }

        public bool IsRemoved { get; set; }

        public long Uid { get; set; }

        public List<AttachmentData> Attachment { get; } = new List<AttachmentData>();

        public int MessageKind { get; set; }

        public int AccountId { get; set; }

        public string UserId { get; set; }

        public int SentErrorCode { get; set; }

        public bool IsNewArrival { get; set; }

        public string HeaderMessageId { get; set; }

        public int ExFlags { get; set; }

        public string HeaderInReplyTo { get; set; }

        public string HeaderReferences { get; set; }

        public long ReferMessageId { get; set; }

        public string StringMessageId { get; set; }

        public int DeliveryStatus { get; set; }

        public int MessageSize { get; set; }

        public int ReceiveStatus { get; set; }

        public string XVFAddressInfo { get; set; }

        public string ExtMessageType { get; set; }

        public int Visibility { get; set; }

        public long MoveToTrashDateTime { get; set; }

        public bool IsBodyStructureReceived { get; set; }

        public int LikelyToBeRead { get; set; }

        /// <summary>
        /// Settable from anywhere but readable only inside this assembly. BodyDataUrl,
        /// BodyOriginalData and BodyOriginalDataUrl follow the same pattern, while BodyLocation
        /// stays readable from outside.
        /// </summary>
        public string BodyData { internal get; set; }

        public string BodyDataUrl { internal get; set; }

        public int BodySize { get; set; }

        public int BodyEncoding { get; set; }

        public bool IsBodyBroken { get; set; }

        public bool IsBodyBrokenTail { get; set; }

        public bool IsBodyReceived { get; set; }

        public byte[] BodyOriginalData { internal get; set; }

        public string BodyOriginalDataUrl { internal get; set; }

        public byte[] BodyLocation { get; set; }

        public string HtmlInnerText { get; set; }

        public string AddressHash { get; set; }
    }

    /// <summary>
    /// All four options are plain bool, so each is false unless set.
    /// </summary>
    public class MessageLoadOptionData
    {
        #region Public
        public bool LoadBodyData { get; set; }

        public bool MinimumLoad { get; set; }

        public bool LoadFlag { get; set; }

        public bool LimitedLoadDistributionData { get; set; }
        #endregion
    }

    public class NotifyUpdateSettingData
    {
        public long DateWhenDialogWasLastDisplayed { get; set; }
        public bool IsNotifiedByNotification { get; set; }
        public bool IsNotifiedByDialog { get; set; }
        public bool IsOkButtonPressed { get; set; }
        public bool DoNotDisplayDialogFromNextTime { get; set; }
        /// <summary>
        /// The only nullable field here, so an unset next fetch time can be told apart from 0.
        /// </summary>
        public long? NextFetchTime { get; set; }
        public bool ShouldCheckUpdateOnForeground { get; set; }
        public bool IsUsedTestingSetting { get; set; }
        public string CommonUrl { get; set; }
    }

    /// <summary>
    /// Nodes nest through OperateConditionList, and each node also holds FieldConditionData tests.
    /// Both lists start empty and cannot be replaced, only filled.
    /// </summary>
    public class OperateConditionData
    {
        #region Public
        public int? OperateType { get; set; }

        public List<OperateConditionData> OperateConditionList { get; } = new List<OperateConditionData>();

        public List<FieldConditionData> FieldConditionList { get; } = new List<FieldConditionData>();
        #endregion Public
    }

    /// <summary>
    /// Account and message ids are fixed at construction; MessageKind, SentErrorCode and Date stay
    /// null unless set.
    /// </summary>
    public class SentResultContainer
    {
        public int AccountId { get; }
        public long MessageId { get; }

        public int? MessageKind { get; set; }

        public int? SentErrorCode { get; set; }

        public long? Date { get; set; }

        public SentResultContainer(int accountId, long messageId)
        {
            AccountId = accountId;
            MessageId = messageId;
        }
    }

    /// <summary>
    /// Mirrors SettingsData property for property, except that IsReceiveOnlyHeader is bool? here
    /// and plain bool there, so only the container can leave it unset.
    /// </summary>
    public class SettingsContainer
    {
        public int? AgreedAnalyticsVersionCode { get; set; }

        public int? AgreedAdIDVersionCode { get; set; }

        public bool? IsLoadExternalImage { get; set; }

        public int? AgreedEulaVersionCode { get; set; }

        public bool? IsShowedIntroduction { get; set; }

        public bool? IsReceiveOnlyHeader { get; set; }

        public bool? IsPermissionConfirmed { get; set; }

        public string ReportJunkDistinationAddress { get; set; }

        public bool? IsShowAds { get; set; }

        public bool? IsUseSignature { get; set; }

        public string SignatureText { get; set; }

        public string CurrentInternalVersion { get; set; }

        public int? PollingSetting { get; set; }

        public int? PollingPeriod { get; set; }
    }

    /// <summary>
    /// Every property here may be null except IsReceiveOnlyHeader, which reads false when never
    /// set.
    /// </summary>
    public class SettingsData
    {
        public int? AgreedAnalyticsVersionCode { get; set; }

        public int? AgreedAdIDVersionCode { get; set; }

        public bool? IsLoadExternalImage { get; set; }

        public int? AgreedEulaVersionCode { get; set; }

        public bool? IsShowedIntroduction { get; set; }

        public bool IsReceiveOnlyHeader { get; set; }

        public bool? IsPermissionConfirmed { get; set; }

        public string ReportJunkDistinationAddress { get; set; }

        public bool? IsShowAds { get; set; }

        public bool? IsUseSignature { get; set; }

        public string SignatureText { get; set; }

        public string CurrentInternalVersion { get; set; }

        public int? PollingSetting { get; set; }

        public int? PollingPeriod { get; set; }
    }

    public class SyncData
    {
        public long MessageId { get; set; }

        public long Uid { get; set; }

        public bool IsBodyReceived { get; set; }

        public bool IsAllAttachmentReceived { get; set; }
    }

    public class SyncOperationData
    {
        public long Id { get; set; }

        public int AccountId { get; set; }

        public string OperationString { get; set; }
    }

    /// <summary>
    /// The three dialog flags are bool? and start null, while the two collapse states are plain
    /// bool and start false.
    /// </summary>
    public class SystemInfoData
    {
        //ストレージ容量逼迫状態でサーバー保存ダイアログを表示したかどうか。
        public bool? ShowedStorageShortageAlertDialog { get; set; }
        //データベース容量逼迫状態でサーバー保存ダイアログを表示したかどうか。
        public bool? ShowedDatabaseShortageAlertDialog { get; set; }
        //データ削減の案内ダイアログを表示したかどうか。
        public bool? ShowedAlertDialogAboutShouldReduceMessage { get; set; }
        //メイン画面のフィルターグループの折りたたみ状態。
        public bool MainPageFilterGroupCollapsed { get; set; }
        //メイン画面のローカルボックスグループの折りたたみ状態。
        public bool MainPageLocalBoxGroupCollapsed { get; set; }
    }

    public class UidData
    {
        public long MessageId { get; set; }

        public long Uid { get; set; }
    }
}

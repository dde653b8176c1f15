/*
 * Wraps one MailKit IMAP folder behind IBelriVoMailFolder, translating the program's values to
 * MailKit types on the way in and back on the way out. Message identifiers cross the boundary as
 * plain uint UIDs and are rebuilt as UniqueId for each call. Access modes, summary items and flags
 * go through private converters, and an unknown access value throws ArgumentException. Every
 * server operation runs on the wrapped folder, so Open must succeed before Search, Fetch, flag
 * changes or moves, and Close ends that selection. FullName, UidValidity, Unread and
 * DirectorySeparator are plain settable properties that this class never fills itself.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core.LibraryAdapter.Utility;
using BelriVo.Core.Protocol;
using MailKit;
using MailKit.Net.Imap;
using MimeKit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Threading;

namespace BelriVo.Core.LibraryAdapter.Protocol.Imap4
{
    /// <summary>
    /// MailKitを使用したメールフォルダ.
    /// </summary>
    [SecuritySafeCritical]
    public class MailKitMailFolder : IBelriVoMailFolder
    {
        /// <summary>
        /// MailKitのメールフォルダオブジェクト.
        /// </summary>
        private readonly IMailFolder MailFolder;

        /// <summary>
        /// フォルダ名.
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        /// フォルダ識別子.
        /// </summary>
        public long UidValidity { get; set; }

        /// <summary>
        /// 未読数.
        /// </summary>
        public int Unread { get; set; }

        /// <summary>
        /// 階層の区切り文字.
        /// </summary>
        public char DirectorySeparator { get; set; }

        /// <summary>
        /// MailKitのMailFolderオブジェクト.
        /// </summary>
        public object Native { get => MailFolder; }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="mailFolder">MailKitのメールフォルダオブジェクト.</param>
        public MailKitMailFolder(IMailFolder mailFolder)
        {
            // The folder is stored as given, with no null check. Every later call goes straight to
            // it, and Native hands out the same object so callers can reach MailKit directly.
            MailFolder = mailFolder;
        }

        /// <summary>
        /// メールフォルダを開く.
        /// </summary>
        /// <param name="access">メールフォルダへのアクセス権.</param>
        /// <param name="cancellationToken">キャンセルイベントを通知するキャンセルトークン.</param>
        /// <exception cref="System.OperationCanceledException">キャンセルが発生したことを表す OperationCanceledException.</exception>
        /// <exception cref="MailKit.ProtocolException">メールサーバと通信できなかったときにスローされる.</exception>
        /// <exception cref="System.IO.IOException">入出力エラーが発生.<see cref="MailKit.Net.Imap.ImapClient"/> は <see cref="MailKit.Net.Imap.ImapClient.IsConnected"/> が <c>false</c> に設定されます.</exception>
        public BelriVoFolderAccess Open(BelriVoFolderAccess access, CancellationToken cancellationToken = default)
        {
            // The requested access is converted first, so an undefined BelriVoFolderAccess throws
            // ArgumentException before anything is sent to the server.
            FolderAccess mailKitFolderAccess = MailFolder.Open(ConvertFolderAccessFromBelriVoValue(access), cancellationToken);

            // Returns the access MailKit reports after opening, which can differ from the one
            // requested. For example, the result is ReadOnly when ReadWrite was asked for but the
            // server grants only read access.
            return ConvertFolderAccessToBelriVoValue(mailKitFolderAccess);
        }

        /// <summary>
        /// メールフォルダを閉じる.
        /// </summary>
        /// <param name="expunge">選択したメールフォルダの状態を更新し、メールボックスの終了前に削除展開を実行するか否か.<c>false</c>の場合はメールフォルダの状態更新が実行されます.</param>
        /// <param name="cancellationToken">通知するキャンセルトークン.</param>
        /// <exception cref="MailKit.ProtocolException">メールサーバと通信できなかったときにスローされる.</exception>
        /// <exception cref="System.IO.IOException">入出力エラーが発生.</exception>
        /// <exception cref="System.ObjectDisposedException"><see cref="MailKitMailFolder"/> オブジェクトがすでに破棄されている場合にスローされる.</exception>
        public void Close(bool expunge = false, CancellationToken cancellationToken = default)
        {
            // Only two exception types are absorbed: closing without a connection and a server
            // error reply to the close command. Both return quietly; other failures such as
            // IOException or cancellation still reach the caller.
            try
            {
                MailFolder.Close(expunge, cancellationToken);
            }
            catch (ServiceNotConnectedException)
            {
                return;
            }
            catch (ImapCommandException)
            {
                // CloseができないフォルダのCloseは失敗いたしますので、対応いたしません.
                return;
            }
        }

        /// <summary>
        /// 条件を満たすメッセージのUIDを取得する.
        /// </summary>
        /// <param name="query">検索条件式.</param>
        /// <param name="cancellationToken">通知するキャンセルトークン.</param>
        /// <returns>検索条件を満たしたメッセージのUID.</returns>
        /// <exception cref="ProtocolException">メールサーバと通信できなかったときにスローされる.</exception>
        /// <exception cref="System.ObjectDisposedException"><see cref="MailKitMailFolder"/> オブジェクトがすでに破棄されている場合にスローされる.</exception>
        public IEnumerable<uint> Search(IBelriVoSearchQuery query, CancellationToken cancellationToken = default)
        {
            // The wrapped object must be a MailKit SearchQuery, such as one built by
            // MailKitSearchQueryFactory. A null or foreign object raises ArgumentException before
            // the server is contacted.
            if (!(query.GetSearchQuery() is MailKit.Search.SearchQuery))
            {
                // argument invalid
                throw new ArgumentException();
            }

            IList<UniqueId> uids = MailFolder.Search((MailKit.Search.SearchQuery)query.GetSearchQuery(), cancellationToken);

            // The projection is lazy. The UID list has already been fetched, but the conversion to
            // uint runs each time the result is enumerated.
            IEnumerable<uint> retVal = uids.Select(arg => arg.Id);
            return retVal;
        }

        /// <summary>
        /// 指定されたUIDのメッセージの指定された情報を取得する.
        /// </summary>
        /// <param name="uids">取得対象メッセージのUID.</param>
        /// <param name="summaryItems">概要アイテム.</param>
        /// <param name="cancellationToken">通知するキャンセルトークン.</param>
        /// <returns>取得した情報.</returns>
        /// <exception cref="ProtocolException">メールサーバと通信できなかったときにスローされる.</exception>
        /// <exception cref="System.ObjectDisposedException"><see cref="MailKitMailFolder"/> オブジェクトがすでに破棄されている場合にスローされる.</exception>
        public IEnumerable<IBelriVoMessageSummary> Fetch(IList<uint> uids, BelriVoMessageSummaryItems summaryItems, CancellationToken cancellationToken = default)
        {
            // An empty UID list short-circuits to an empty array, so no FETCH is issued.
            if (uids.Count == 0)
            {
                return new IBelriVoMessageSummary[]{};
            }

            // Each uint is rebuilt as a UniqueId; the server interprets the numbers in the folder
            // that is currently open.
            List<UniqueId> mailKitUids = uids.Select(uid => new UniqueId(uid)).ToList();

            try
            {
                // The fetch itself runs here inside the try, so protocol errors from the server
                // are caught here. Only the wrapping of the results is deferred.
                IList<IMessageSummary> mailKitMessageSummaries = MailFolder.Fetch(mailKitUids, ConvertMessageSummaryItemsFromBelriVoValue(summaryItems), cancellationToken);

                // Each MailKit summary is wrapped lazily, so new MailKitMessageSummary objects are
                // created on every enumeration of the returned sequence.
                return mailKitMessageSummaries.Select(arg => new MailKitMessageSummary(arg));
            }
            catch (ImapProtocolException e)
            {
                // Only ImapProtocolException is rewrapped, with the original kept as the inner
                // exception. Command errors, IO errors and cancellation pass through unchanged.
                throw new BelriVoImapException("Exception while Fetch", e);
            }
            
        }

        /// <summary>
        /// 指定したUIDのメッセージのBODYパートを取得.
        /// </summary>
        /// <param name="uid">取得対象メッセージのUID.</param>
        /// <param name="bodyPart">MimeKit.BodyPart.</param>
        /// <param name="cancellationToken">P:System.Threading.CancellationToken.</param>
        /// <returns>取得した情報.</returns>
        /// <exception cref="ProtocolException">メールサーバと通信できなかったときにスローされる.</exception>
        internal MimeEntity GetBodyPart(uint uid, BodyPart bodyPart, CancellationToken cancellationToken = default)
        {
            // Returns the MimeKit entity directly. Unlike Fetch, the result is not wrapped in a
            // BelriVo type and protocol errors are not rewrapped.
            return MailFolder.GetBodyPart(new UniqueId(uid), bodyPart, cancellationToken);
        }

        /// <summary>
        /// メッセージを追加する.
        /// </summary>
        /// <param name="messages">メッセージ情報.</param>
        /// <param name="cancellationToken">P:System.Threading.CancellationToken.</param>
        /// <returns>各メッセージIDと追加したメッセージのUIDの組み合わせDict型.</returns>
        public Dictionary<long, uint> AddMessage(IList<IMessage> messages, CancellationToken cancellationToken = default)
        {
            // Both lists follow the order of messages, so index i of the MIME list, the flag list
            // and the returned UIDs all refer to the same message.
            List<MimeMessage> mimeMessages = messages.Select(msg => ConvertMimeMessageFromBelriVoValue(msg)).ToList();
            List<MessageFlags> messageFlags = messages.Select(arg => ConvertMessageFlagsFromBelriVoValue(arg)).ToList();

            // The UIDs that come back are matched to the input messages purely by position.
            IList<UniqueId> mailKitUids = MailFolder.Append(mimeMessages, messageFlags, cancellationToken);

            Dictionary<long, uint> retVal = new Dictionary<long, uint>();
            // The loop is bounded by the returned UID count, so the map can hold fewer entries
            // than there are messages. Example: three messages and two returned UIDs give entries
            // for the first two only. Two messages with the same MessageId keep only the UID of
            // the later one.
            for (int index = 0; index < mailKitUids.Count; index++)
            {
                retVal[messages[index].MessageId] = mailKitUids[index].Id;
            }
            return retVal;
        }

        /// <summary>
        /// 指定のフォルダにメッセージを移動する.
        /// </summary>
        /// <param name="uids">移動対象のメッセージUIDリスト.</param>
        /// <param name="dstFolder">移動先のBelriVoメールフォルダ.</param>
        /// <param name="cancellationToken">P:System.Threading.CancellationToken.</param>
        /// <returns>移動元のUIDと移動先のUIDの組み合わせDict型.</returns>
        public Dictionary<uint, uint> MoveMessage(IList<uint> uids, IBelriVoMailFolder dstFolder, CancellationToken cancellationToken = default)
        {
            List<UniqueId> mailKitUids = uids.Select(uid => new UniqueId(uid)).ToList();

            // A destination that is not a MailKitMailFolder is skipped: nothing is moved and an
            // empty map comes back, the same result as a move for which the server reports no
            // UIDs.
            if (!(dstFolder is MailKitMailFolder mailKitDstFolder))
            {
                return new Dictionary<uint, uint>();
            }

            // MoveTo needs the destination's raw MailKit folder, read from its private field. The
            // returned map pairs source UIDs with the UIDs assigned in the destination.
            UniqueIdMap uidMap = MailFolder.MoveTo(mailKitUids, mailKitDstFolder.MailFolder, cancellationToken);

            Dictionary<uint, uint> retVal = new Dictionary<uint, uint>();
            // Only the pairs the server reported end up in the dictionary; a moved message with no
            // reported destination UID has no entry.
            foreach (KeyValuePair<UniqueId, UniqueId> v in uidMap)
            {
                retVal[v.Key.Id] = v.Value.Id;
            }
            return retVal;
        }

        /// <summary>
        /// 指定UIDのメッセージをメールフォルダから削除(Flg)する.
        /// </summary>
        /// <param name="uids">削除(Flg)対象のメッセージUIDリスト.</param>
        /// <param name="cancellationToken">P:System.Threading.CancellationToken.</param>
        public void DeleteMessage(IList<uint> uids, CancellationToken cancellationToken = default)
        {
            List<UniqueId> mailKitUids = uids.Select(uid => new UniqueId(uid)).ToList();

            // SetFlags replaces each message's flag set rather than adding to it. The true
            // argument is MailKit's silent option, so the new flags are not echoed back. Messages
            // are only marked here and leave the folder when it is expunged, for example by Close
            // with expunge set.
            MailFolder.SetFlags(mailKitUids, MessageFlags.Deleted, true, cancellationToken);
        }

        /// <summary>
        /// 指定UIDのメッセージのサーバデータと内部DBのデータの更新差分同期の登録.
        /// </summary>
        /// <param name="uids">メッセージUIDリスト.</param>
        /// <param name="messageFlags">メッセージステータス(フラグ)<see cref="BelriVo.Core.Data.Models.SyncOperation.Flags"/>.</param>
        /// <param name="cancellationToken">P:System.Threading.CancellationToken.</param>
        public void AddFlags(IList<uint> uids, BelriVo.Core.Data.Models.SyncOperation.Flags messageFlags, CancellationToken cancellationToken = default)
        {
            List<UniqueId> mailKitUids = uids.Select(uid => new UniqueId(uid)).ToList();

            // Adds the converted flags and leaves each message's other flags unchanged. The same
            // silent option is used, so no updated flags come back.
            MailFolder.AddFlags(mailKitUids, ConvertMessageFlagsFromBelriVoValue(messageFlags), true, cancellationToken);
        }

        /// <summary>
        /// 指定UIDのメッセージのサーバデータと内部DBのデータの更新差分同期の解除.
        /// </summary>
        /// <param name="uids">メッセージUIDリスト.</param>
        /// <param name="messageFlags">メッセージステータス(フラグ)<see cref="BelriVo.Core.Data.Models.SyncOperation.Flags"/>.</param>
        /// <param name="cancellationToken">P:System.Threading.CancellationToken.</param>
        public void RemoveFlags(IList<uint> uids, BelriVo.Core.Data.Models.SyncOperation.Flags messageFlags, CancellationToken cancellationToken = default)
        {
            List<UniqueId> mailKitUids = uids.Select(uid => new UniqueId(uid)).ToList();

            // Counterpart of AddFlags: clears only the converted flags, with the same silent
            // option.
            MailFolder.RemoveFlags(mailKitUids, ConvertMessageFlagsFromBelriVoValue(messageFlags), true, cancellationToken);
        }

        /// <summary>
        /// 指定フォルダ名に変更する.
        /// </summary>
        /// <param name="name">変更する名称.</param>
        /// <param name="cancellationToken">P:System.Threading.CancellationToken.</param>
        public void Rename(string name, CancellationToken cancellationToken = default)
        {
            // Passing the current parent keeps the folder at its level in the hierarchy and
            // changes only its own name.
            IMailFolder parent = MailFolder.ParentFolder;

            MailFolder.Rename(parent, name, cancellationToken);
        }

        /// <summary>
        /// メールフォルダを削除する.
        /// </summary>
        /// <param name="cancellationToken">P:System.Threading.CancellationToken.</param>
        /// <exception cref="ServiceNotConnectedException">The <see cref="MailKit.Net.Imap.ImapClient"/> is not connected.</exception>
        /// <exception cref="ServiceNotAuthenticatedException">The <see cref="MailKit.Net.Imap.ImapClient"/> has not been authenticated.</exception>
        /// <exception cref="ImapCommandException">The server replied to the DELETE command with an error.</exception>
        /// <exception cref="ProtocolException">The server's response contained unexpected garbage which could not be parsed.</exception>
        /// <exception cref="System.IO.IOException">There was an error reading from or writing to the underlying network stream.</exception>
        /// <exception cref="ObjectDisposedException">The <see cref="MailKit.Net.Imap.ImapClient"/> has been disposed.</exception>
        public void Delete(CancellationToken cancellationToken = default)
        {
            MailFolder.Delete(cancellationToken);
        }

        /// <summary>
        /// BelriVoのメールフォルダへのアクセス権をMailKitのメールフォルダへのアクセス権へ変換する.
        /// </summary>
        /// <param name="belrivoFolderAccess">BelriVoのメールフォルダへのアクセス権.</param>
        /// <returns>MailKitのメールフォルダへのアクセス権.</returns>
        private FolderAccess ConvertFolderAccessFromBelriVoValue(BelriVoFolderAccess belrivoFolderAccess)
        {
            // Maps one-to-one by name. Any value outside the three cases throws ArgumentException,
            // which Open lets reach its caller.
            switch (belrivoFolderAccess)
            {
                case BelriVoFolderAccess.None:
                    return FolderAccess.None;
                case BelriVoFolderAccess.ReadOnly:
                    return FolderAccess.ReadOnly;
                case BelriVoFolderAccess.ReadWrite:
                    return FolderAccess.ReadWrite;

                default:
                    // argument invalid
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// MailKitのメールフォルダへのアクセス権をBelriVoのメールフォルダへのアクセス権へ変換する.
        /// </summary>
        /// <param name="belrivoFolderAccess">MailKitのメールフォルダへのアクセス権.</param>
        /// <returns>BelriVoのメールフォルダへのアクセス権.</returns>
        private BelriVoFolderAccess ConvertFolderAccessToBelriVoValue(FolderAccess belrivoFolderAccess)
        {
            // Reverse of the mapping above, applied to the access MailKit returns from Open.
            switch (belrivoFolderAccess)
            {
                case FolderAccess.None:
                    return BelriVoFolderAccess.None;
                case FolderAccess.ReadOnly:
                    return BelriVoFolderAccess.ReadOnly;
                case FolderAccess.ReadWrite:
                    return BelriVoFolderAccess.ReadWrite;

                default:
                    // argument invalid
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// BelriVoのメッセージ概要アイテムをMailKitのメッセージ概要アイテムへ変換する.
        /// BelriVoとMailKitのメッセージ概要アイテムで意味が異なるので要注意.
        /// MailKitではBelriVoでのFlags及びUidが同一指定で扱われます.
        /// </summary>
        /// <param name="messageSummaryItems">BelriVoのメッセージ概要アイテム.</param>
        /// <returns>MailKitのメッセージ概要アイテム.</returns>
        private MessageSummaryItems ConvertMessageSummaryItemsFromBelriVoValue(BelriVoMessageSummaryItems messageSummaryItems)
        {
            // Starts empty and ORs in MailKit items for each BelriVo flag present, so several
            // BelriVo flags can request the same item without harm. Example: GeneralFetchItems
            // together with BodyText yields Envelope, InternalDate, Flags, Size and PreviewText.
            MessageSummaryItems mailKitMessageSummaryItems = MessageSummaryItems.None;

            if (messageSummaryItems.HasFlag(BelriVoMessageSummaryItems.Envelope))
            {
                mailKitMessageSummaryItems |= MessageSummaryItems.Envelope;
            }
            if (messageSummaryItems.HasFlag(BelriVoMessageSummaryItems.BodyStructure))
            {
                mailKitMessageSummaryItems |= MessageSummaryItems.BodyStructure;
            }
            if (messageSummaryItems.HasFlag(BelriVoMessageSummaryItems.Flags))
            {
                mailKitMessageSummaryItems |= MessageSummaryItems.Flags;
            }
            if (messageSummaryItems.HasFlag(BelriVoMessageSummaryItems.InternalDate))
            {
                mailKitMessageSummaryItems |= MessageSummaryItems.InternalDate;
            }
            if (messageSummaryItems.HasFlag(BelriVoMessageSummaryItems.Size))
            {
                mailKitMessageSummaryItems |= MessageSummaryItems.Size;
            }
            // BodyText is served by MailKit's preview text, not by fetching the full body.
            if (messageSummaryItems.HasFlag(BelriVoMessageSummaryItems.BodyText))
            {
                mailKitMessageSummaryItems |= MessageSummaryItems.PreviewText;
            }
            if (messageSummaryItems.HasFlag(BelriVoMessageSummaryItems.MessageId))
            {
                // MessageId and BelriVoHeader both map to fetching all headers, so either one
                // brings in the whole header set.
                mailKitMessageSummaryItems |= MessageSummaryItems.Headers;
            }
            if (messageSummaryItems.HasFlag(BelriVoMessageSummaryItems.BelriVoHeader))
            {
                mailKitMessageSummaryItems |= MessageSummaryItems.Headers;
            }

            // The composite BelriVo items below each expand to several MailKit items at once and
            // may overlap with the single items above.
            if (messageSummaryItems.HasFlag(BelriVoMessageSummaryItems.GeneralFetchItems))
            {
                mailKitMessageSummaryItems |= MessageSummaryItems.Envelope | MessageSummaryItems.InternalDate | MessageSummaryItems.Flags | MessageSummaryItems.Size;
            }
            if (messageSummaryItems.HasFlag(BelriVoMessageSummaryItems.BodyStructureItem))
            {
                mailKitMessageSummaryItems |= MessageSummaryItems.BodyStructure | MessageSummaryItems.Headers;
            }
            if (messageSummaryItems.HasFlag(BelriVoMessageSummaryItems.BodyTextItem))
            {
                // BodyTextItem asks for everything BodyStructureItem does, plus PreviewText.
                mailKitMessageSummaryItems |= MessageSummaryItems.BodyStructure | MessageSummaryItems.Headers | MessageSummaryItems.PreviewText;
            }

            return mailKitMessageSummaryItems;
        }

        /// <summary>
        /// BelriVoのメッセージをMimeKit.MimeMessageに変換する
        /// </summary>
        /// <param name="message">入力元のメッセージ</param>
        /// <returns>出力結果</returns>
        private MimeMessage ConvertMimeMessageFromBelriVoValue(IMessage message)
        {
            return MimeUtils.ConvertMimeMessageFromBelriVoValue(message);
        }

        /// <summary>
        /// Email APIのメッセージ状態をMailKitのメッセージ状態へ変換する.
        /// </summary>
        /// <param name="message">変換元のメッセージ状態.</param>
        /// <returns>変換先のメッセージ状態.</returns>
        private MessageFlags ConvertMessageFlagsFromBelriVoValue(IMessage message)
        {
            // Built from the stored message state. The '== true' comparisons add a flag only when
            // the value is true.
            MessageFlags retVal = MessageFlags.None;

            if (message.Read == true)
            {
                retVal |= MessageFlags.Seen;
            }
            // ExFlags is a bit set; ON_REPLY is sent to the server as the Answered flag.
            if (message.ExFlags.HasFlag(ExFlag.ON_REPLY))
            {
                retVal |= MessageFlags.Answered;
            }
            if (message.Flag == true)
            {
                retVal |= MessageFlags.Flagged;
            }
            if (message.IsRemoved == true)
            {
                retVal |= MessageFlags.Deleted;
            }
            if (message.ExFlags.HasFlag(ExFlag.ON_FORWARD))
            {
                retVal |= MessageFlags.Draft;
            }

            return retVal;
        }

        /// <summary>
        /// Email APIのメッセージ状態をMailKitのメッセージ状態へ変換する.
        /// </summary>
        /// <param name="flags">変換元のメッセージ状態.</param>
        /// <returns>変換先のメッセージ状態.</returns>
        private MessageFlags ConvertMessageFlagsFromBelriVoValue(BelriVo.Core.Data.Models.SyncOperation.Flags flags)
        {
            // Converts the sync operation flags bit by bit. Seen, Answered, Flagged and Deleted
            // carry over under the same names, and a value with none of the checked bits gives
            // MessageFlags.None.
            MessageFlags retVal = MessageFlags.None;

            if (flags.HasFlag(BelriVo.Core.Data.Models.SyncOperation.Flags.Seen))
            {
                retVal |= MessageFlags.Seen;
            }
            if (flags.HasFlag(BelriVo.Core.Data.Models.SyncOperation.Flags.Answered))
            {
                retVal |= MessageFlags.Answered;
            }
            if (flags.HasFlag(BelriVo.Core.Data.Models.SyncOperation.Flags.Flagged))
            {
                retVal |= MessageFlags.Flagged;
            }
            if (flags.HasFlag(BelriVo.Core.Data.Models.SyncOperation.Flags.Deleted))
            {
                retVal |= MessageFlags.Deleted;
            }
            if (flags.HasFlag(BelriVo.Core.Data.Models.SyncOperation.Flags.Forwarded))
            {
                retVal |= MessageFlags.Draft;
            }
            if (flags.HasFlag(BelriVo.Core.Data.Models.SyncOperation.Flags.Expunged))
            {
                retVal |= MessageFlags.Recent;
            }
            return retVal;
        }

        /// <summary>
        /// Email APIの添付ファイルタイプをMailKitへ変換する.
        /// </summary>
        /// <param name="attachmentType">変換元の添付ファイルタイプ.</param>
        /// <returns>変換先の添付ファイルタイプ.</returns>
        private string ConvertContentDispositionFromCosomoSiaValue(AttachmentType attachmentType)
        {
            return MimeUtils.ConvertContentDispositionFromCosomoSiaValue(attachmentType);
        }
    }
}

/*
 * Runs an account's IMAP work: connecting and authenticating, replaying queued local operations to
 * the server, syncing the folder list, pulling new and older message headers, reconciling flags
 * and deletions, and downloading bodies and attachments. Each public flow calls
 * notification.OnSessionStart, does its work, reports an OK SessionResult, and passes any
 * exception to IPlatformImapHandleExceptionService instead of rethrowing it. Several flows first
 * drain the operation queue through ClientToServerInternalAsync, so local changes reach the server
 * before its state is read back. Fetches arrive as observable batches; a TaskCompletionSource
 * marks the end of the stream and the per-batch tasks are awaited together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using BelriVo.Core.Common.Behavior.ProtocolSyncActionBehavior;
using BelriVo.Core.Common.DataStore;
using BelriVo.Core.Common.Protocol.Imap4;
using BelriVo.Core.Common.Protocol.Imap4.Interfaces;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Data;
using BelriVo.Core.Data.Models.SyncOperation;
using BelriVo.Core.DataStore;
using BelriVo.Core.DataStore.SyncOperation;
using BelriVo.Core.Dependency;
using BelriVo.Core.Logging;
using BelriVo.Core.Resources;
using BelriVo.Core.Utility;
using Unity;

namespace BelriVo.Core.Protocol
{
    /// <summary>
    /// The methods that open a client through Connect(account) each disconnect it in a finally
    /// block, so a failure partway through a flow still releases the connection. The Trigger and
    /// UseProtocolLog properties are instance state and apply to every later call on the same
    /// instance.
    /// </summary>
    public class ImapService : IPlatformImapService, IImapServiceInternal
    {
        #region Field

        private const string LOG_TAG = "IMAP";

        internal IProtocolSyncActionBehavior _protocolSyncActionBehavior;

        /// <summary>
        /// Header-level fetch set used when messages are added locally, by GetMessagesAsync and
        /// AddMessagesFromServerAsync: envelope, flags, internal date and references supply what
        /// ConvertMessageSummary reads, and the three GMail items are requested alongside them.
        /// </summary>
        internal const BelriVoMessageSummaryItems MESSAGE_SUMMARY_ITEMS_HEADER = BelriVoMessageSummaryItems.Envelope
                                                                                  | BelriVoMessageSummaryItems.Flags
                                                                                  | BelriVoMessageSummaryItems.InternalDate
                                                                                  | BelriVoMessageSummaryItems.References
                                                                                  | BelriVoMessageSummaryItems.GMailMessageId
                                                                                  | BelriVoMessageSummaryItems.GMailThreadId
                                                                                  | BelriVoMessageSummaryItems.GMailLabels;

        /// <summary>
        /// Minimal fetch set for flag reconciliation in UpdateLocalMessageFlagsAsync: only flags
        /// and UID, so CompareFlags can pair a summary with its local message by Uid without
        /// pulling any headers.
        /// </summary>
        internal const BelriVoMessageSummaryItems MESSAGE_SUMMARY_ITEMS_FLAGS = BelriVoMessageSummaryItems.Flags | BelriVoMessageSummaryItems.UniqueId;

        /// <summary>
        /// Backing value for the overridable MessageSubscribeBufferSize property.
        /// </summary>
        private const int MessageSubscribeBufferSizeValue = 100;

        #endregion

        #region Property

        private IBelriVoImapFactory Factory { get; }
        private IAccountBehaviorResolver AccountBehaviorResolver { get; }
        /// <summary>
        /// When true, Connect(account) builds the client around a SeparateTextStream reader that
        /// splits protocol text on CRLF; when false the plain factory client is used.
        /// </summary>
        public bool UseProtocolLog { get; set; }

        /// <summary>
        /// Read at the start of SyncLocalMessagesAsync, FetchNewMessagesAsync,
        /// DistributeMessagesAsync and AddMessagesFromServerAsync, where null falls back to
        /// TriggerType.SCHEDULED. Because it is shared instance state, setting it changes the
        /// behaviour of every later call on this instance.
        /// </summary>
        public TriggerType? Trigger { get; set; }

        #endregion

        #region Contractor

        /// <summary>
        /// Resolves both dependencies from the shared Unity container, so the IMAP factory and
        /// IAccountBehaviorResolver must be registered before this constructor runs; Unity throws
        /// when a resolve fails.
        /// </summary>
        public ImapService()
        {
            Factory = DependencyManager.Instance.Container.Resolve<IBelriVoImapFactory>();
            AccountBehaviorResolver = DependencyManager.Instance.Container.Resolve<IAccountBehaviorResolver>();
        }

        /// <summary>
        /// Takes both dependencies directly instead of going through the container.
        /// </summary>
        internal ImapService(IBelriVoImapFactory factory, IAccountBehaviorResolver resolver)
        {
            Factory = factory;
            AccountBehaviorResolver = resolver;
        }

        /// <summary>
        /// Supplies a new AccountBehaviorResolver, so only the factory has to be given.
        /// </summary>
        internal ImapService(IBelriVoImapFactory factory)
            : this(factory, new AccountBehaviorResolver())
        {
        }

        #endregion

        #region Connect

        /// <summary>
        ///     サーバへ接続を行い、IMAPに接続したアカウント情報が格納されたSmtpClientオブジェクトを返す
        /// </summary>
        /// <param name="account">接続するアカウント</param>
        /// <param name="cancellationToken">Cancellation Token</param>
        /// <returns>IMAPに接続したアカウント情報が格納されたクライアント情報</returns>
        public virtual IBelriVoImapClient Connect(IAccount account, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Returns a connected, authenticated client that the caller owns and must disconnect.
            // The factory keys the client by AccountId in both branches, and the connection
            // settings come from ImapConnectionInfoFactory.NewInstance(account).
            IBelriVoImapClient client;

            if (UseProtocolLog)
            {
                var reader = new SeparateTextStream("\r\n");
                reader.Handler += separatedText =>
                {
                };
                client = Factory.GetClient(reader, account.AccountId);
            }
            else
            {
                client = Factory.GetClient(account.AccountId);
            }

            // If connecting or authenticating throws, the static overload has already disconnected
            // and disposed this client, and the exception leaves here without the client being
            // returned.
            Connect(client, ImapConnectionInfoFactory.NewInstance(account), cancellationToken);

            return client;
        }

        /// <summary>
        ///     サーバへ接続を行い、IMAPに接続したアカウント情報が格納されたSmtpClientオブジェクトを返す
        /// </summary>
        /// <param name="client">接続先</param>
        /// <param name="info">IMAPアカウント情報</param>
        /// <param name="cancellationToken">Cancellation Token</param>
        /// <returns>IMAPに接続したアカウント情報が格納されたクライアント情報</returns>
        public static void Connect(IBelriVoImapClient client, IBelriVoImapConnectionInfo info, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Order matters: Connect must succeed before the mechanism set is trimmed and
            // Authenticate runs. Any exception along the way disconnects the client (with true)
            // and disposes it before rethrowing, so a caller is never left holding a half-opened
            // connection.
            try
            {
                info.Connect(client, cancellationToken);
                // XOAUTH2 is taken out of the client's AuthenticationMechanisms set after
                // connecting and before info.Authenticate, so that set no longer lists it when
                // authentication starts.
                client.AuthenticationMechanisms.Remove("XOAUTH2");
                info.Authenticate(client, cancellationToken);
            }
            catch (Exception)
            {
                client.Disconnect(true, cancellationToken);
                client.Dispose();
                throw;
            }
        }

        #endregion

        #region Search

        /// <summary>
        /// Runs one search on a fresh connection: opens the named folder read-only, runs the query,
        /// closes the folder without expunging and disconnects in finally with Disconnect(false),
        /// where the other flows use Disconnect(true). The connection comes from the service
        /// argument rather than this instance, so the caller decides which IImapServiceInternal
        /// connects. Every call pays for a full connect and login, which adds up in the repeated
        /// searches of SearchOlderMessages and SearchNewerMessages.
        /// </summary>
        internal IEnumerable<uint> Search(IImapServiceInternal service, IAccount account, IFolder folder, IBelriVoSearchQuery query,
                                          CancellationToken cancellationToken)
        {
            var stopwatch = new CustomStopwatch("ImapService", nameof(Search) + "()");

            var client = service.Connect(account, cancellationToken);

            try
            {
                var remoteFolder = client.GetFolder(folder.FolderName);
                if (remoteFolder == null)
                {
                    // A folder the server does not return aborts the search; the finally block
                    // still disconnects.
                    throw new BelriVoImapException("GetFolder() return null");
                }

                remoteFolder.Open(BelriVoFolderAccess.ReadOnly, cancellationToken);

                var uids = remoteFolder.Search(query, cancellationToken);

                remoteFolder.Close(false, cancellationToken);

                return uids;
            }
            finally
            {
                client.Disconnect(false, cancellationToken);
            }
        }

        #endregion

        #region Attachment

        /// <summary>
        ///     添付ファイル取得CSフロー呼び出し。
        /// </summary>
        /// <param name="notification">プロトコル通知機能のインスタンス</param>
        /// <param name="sessionType">セッションのタイプ</param>
        /// <param name="dataStore">データストア</param>
        /// <param name="account">アカウント情報</param>
        /// <param name="message">本文取得対象R</param>
        /// <param name="attachmentIndex">添付ファイル番号</param>
        /// <param name="trigger">取得トリガー種別</param>
        /// <param name="cancelInfo">キャンセル情報</param>
        /// <returns>呼び出し情報</returns>
        public async Task ReceiveAttachmentAsync(IProtocolNotification notification, SessionType sessionType, CommonDataStore dataStore, IAccount account, IMessage message, int attachmentIndex,
                                                 TriggerType trigger, ICancelInfo cancelInfo)
        {
            // Replays queued operations, then downloads the attachment on a second connection. A
            // failure in either step, cancellation included, is passed to HandleException together
            // with cancelInfo.Interrupted, and the returned task still completes normally.
            try
            {
                notification.OnSessionStart(account, sessionType, trigger);

                await ClientToServerInternalAsync(dataStore, account, new SyncOperationService(), cancelInfo.CancellationToken);
                await ReceiveAttachmentInternalAsync(dataStore, account, message, attachmentIndex, cancelInfo.CancellationToken);

                var sessionResult = new SessionResult
                {
                    ErrorCodes = ProtocolErrorCodes.OK
                };
                notification.OnSessionResult(account, sessionType, sessionResult, trigger);
            }
            catch (Exception e)
            {
                DependencyManager.Instance.Container.Resolve<IPlatformImapHandleExceptionService>().HandleException(notification, account, sessionType, e, trigger,
                                                                                                                    cancelInfo.Interrupted);
            }
        }

        /// <summary>
        /// Opens its own connection for one attachment download. The message's folder is looked up
        /// in the local folder list by FolderId and addressed on the server by its FolderName, so a
        /// local folder record with that id must exist.
        /// </summary>
        internal virtual async Task ReceiveAttachmentInternalAsync(CommonDataStore dataStore, IAccount account, IMessage message, int attachmentIndex, CancellationToken cancellationToken)
        {
            var client = Connect(account, cancellationToken);

            try
            {
                var folder = (await dataStore.GetFolderListAsync(account)).FirstOrDefault(f => f.FolderId == message.FolderId);
                // BodyStructure is what gives the remote summary its Attachments list, and
                // UniqueId ties the fetched result to message.Uid.
                var messageSummaryItems = BelriVoMessageSummaryItems.BodyStructure | BelriVoMessageSummaryItems.UniqueId;

                var remoteFolder = client.GetFolder(folder.FolderName);

                remoteFolder.Open(BelriVoFolderAccess.ReadOnly, cancellationToken);
                // Fetches only this one UID. If the server no longer has it, FirstOrDefault yields
                // null and DownloadAttachmentAsync receives a null summary.
                var remoteMessage = remoteFolder.Fetch(new[]
                {
                    (uint) message.Uid
                }, messageSummaryItems, cancellationToken).FirstOrDefault();

                await DownloadAttachmentAsync(dataStore, account, message, remoteFolder, remoteMessage, attachmentIndex, cancellationToken);

                // Close is skipped when the download throws; the finally block below still
                // disconnects.
                remoteFolder.Close(false, cancellationToken);
            }
            finally
            {
                client.Disconnect(true, cancellationToken);
            }
        }

        /// <summary>
        /// Downloads one attachment into local storage, pairing the local and remote attachment
        /// lists by position, so both must list attachments in the same order. The index must be
        /// below both counts: with 2 local and 3 remote attachments, index 2 throws
        /// ArgumentOutOfRangeException before any file is opened.
        /// </summary>
        public virtual async Task DownloadAttachmentAsync(CommonDataStore dataStore, IAccount account, IMessage message,
                                                          IBelriVoMailFolder remoteFolder, IBelriVoMessageSummary remoteMessage,
                                                          int attachmentIndex, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (attachmentIndex >= message.Attachment.Count() || attachmentIndex >= remoteMessage.Attachments.Count())
                throw new ArgumentOutOfRangeException($"Attachment does not exist : {attachmentIndex}");

            var attachment = message.Attachment[attachmentIndex];
            var remoteAttachment = remoteMessage.Attachments[attachmentIndex];
            // success becomes true only after the file is written, its size recorded and the
            // inline check done. Any exception before that makes the finally block delete the file
            // at attachment.Url, so a partial download is not left on disk.
            var success = false;
            try
            {
                var writeIndex = 0;
                // The remote download writes through a CountedStream wrapped around the local file
                // stream, so the byte total is known without reading the file back.
                using (var writeStream = await LocalStorage.GetWritableStreamAsync(attachment.Url))
                {
                    using (var countedStream = new CountedStream(writeStream))
                    {
                        remoteAttachment.Download(remoteFolder, countedStream, cancellationToken);
                        // WrittenCount is read inside the using block, before the counting stream
                        // is disposed.
                        writeIndex = countedStream.WrittenCount;
                    }
                }

                // Marks the attachment as received and stores the counted size; a download of
                // 20480 bytes records 20480.
                await dataStore.UpdateAttachmentReceivedAsync(account, attachment.Url, writeIndex);

                // Inlineタイプの添付は2回目以降のBodyStructure取得で実際に本文中で使われているかを判定する。
                if (message.IsBodyReceived && message.ContentType == ContentType.TEXT_HTML)
                {
                    // Only reached when the body is already stored and is HTML; an attachment the
                    // body never references is downgraded to NORMAL. When the body arrives later
                    // instead, GetMessageBodyInternalAsync performs the same check.
                    var body = await message.GetBodyDataAsync();
                    if (MessageParser.IsUnusedInlineAttachment(attachment, body))
                    {
                        await dataStore.UpdateAttachmentTypeAsync(account, attachment.Url, (int) AttachmentType.NORMAL, dataStore.GetFilterConditionContainer());
                    }
                }

                success = true;
            }
            finally
            {
                if (!success)
                    await LocalStorage.DeleteFileAsync(attachment.Url);
            }
        }

        /// <summary>
        /// Strips one pair of surrounding angle brackets from a Content-ID: "&lt;part1@host&gt;"
        /// becomes "part1@host", "part1@host" is returned unchanged, "&lt;&gt;" becomes an empty
        /// string, and null or empty input gives null.
        /// </summary>
        internal string ConvertContentId(string cid)
        {
            if (string.IsNullOrEmpty(cid))
            {
                return null;
            }

            if (cid.StartsWith("<", StringComparison.Ordinal) && cid.EndsWith(">", StringComparison.Ordinal))
            {
                return cid.Substring(1, cid.Length - 2);
            }

            return cid;
        }

        /// <summary>
        /// Builds the local attachment record from a server attachment before any content is
        /// downloaded: not received, not over size, stored on the phone, with the server's octet
        /// count cast to int and used as both Size and SourceSize. The file name goes through
        /// DecodeFileName and the Content-ID through ConvertContentId.
        /// </summary>
        internal virtual IAttachment ConvertAttachment(IBelriVoAttachment attachment, CommonDataStore dataStore, IAccount account)
        {
            var contentId = ConvertContentId(attachment.ContentId);
            var fileName = DecodeFileName(attachment.FileName);

            var builder = dataStore.GetAttachmentBuilder(account)
                .ContentId(contentId)
                .FileName(fileName)
                .IsReceived(false)
                .IsSizeOver(false)
                .MimeType(attachment.MimeType)
                .Size((int) attachment.Octets)
                .SourceSize((int) attachment.Octets)
                .StorageType(StorageType.PHONE);

            // The choice tests the raw ContentId, not the converted one, so a Content-ID of "<>"
            // still makes the attachment INLINE.
            if (string.IsNullOrEmpty(attachment.ContentId))
            {
                builder.Type(AttachmentType.NORMAL);
            }
            else
            {
                builder.Type(AttachmentType.INLINE); // DataStore.UpdateAttachmentTypeAsyncで実際に使われているかを判定する。      
            }

            return builder.Build();
        }

        /// <summary>
        /// Decodes two encoded file-name forms and otherwise returns the name unchanged; null or
        /// empty is returned as given. A name that splits into exactly three parts on apostrophes
        /// is read as charset, language and percent-encoded value; any other name is scanned for
        /// Base64 encoded-words. A decoding failure is logged and the original name is returned, so
        /// a malformed name falls back to itself.
        /// </summary>
        internal string DecodeFileName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return fileName;
            }

            var retFileName = fileName;

            //QPではなくUrlエンコードされているかを判別し、Urlエンコードならそれをデコードする
            var urlSplit = retFileName.Split('\'');
            // Example: "utf-8''report%20v2.pdf" splits into "utf-8", "" and "report%20v2.pdf" and
            // decodes to "report v2.pdf". A plain name with two apostrophes, such as "a'b'c.txt",
            // also splits into three parts; GetEncoding("a") throws and the original name is kept.
            if (urlSplit.Count() == 3)
            {
                try
                {
                    var enc = System.Text.Encoding.GetEncoding(urlSplit[0]);
                    retFileName = System.Web.HttpUtility.UrlDecode(urlSplit[2], enc);
                }
                catch (Exception e)
                {
                    Logging.Logging.Error("ImapService", $"ImapService.DecodeFileName() Failed to decode the UrlEncode filename.{e.Message}");
                    retFileName = fileName;
                }
            }
            else
            {
                //BASE64でエンコードされた形式なら・・・・　=?(文字エンコードの種類)?Base64でエンコードしたファイル名?=というフォーマットになっているので、それをデコードする
                var regex = new System.Text.RegularExpressions.Regex(@"(?:=\?)([^\?]+)(?:\?B\?)([^\?]*)(?:\?=)");
                // The pattern only matches the upper-case "?B?" form, so Q-encoded words and a
                // lower-case "?b?" are left alone. Each match is decoded with its own charset and
                // the results are joined, while text outside the encoded words is dropped: "x
                // =?utf-8?B?YWJj?= y" yields "abc". One bad Base64 payload or unknown charset
                // reverts the whole name to the original.
                var matches = regex.Matches(retFileName);
                var matchCount = matches.Count;
                if (matchCount > 0)
                {
                    try
                    {
                        var decode = "";
                        for (var i = 0; i < matchCount; i++)
                        {
                            var enc = matches[i].Groups[1].Value;
                            var bytes = Convert.FromBase64String(matches[i].Groups[2].Value);

                            decode += System.Text.Encoding.GetEncoding(enc).GetString(bytes);
                        }
                        retFileName = decode;
                    }
                    catch (Exception e)
                    {
                        Logging.Logging.Error("ImapService", $"ImapService.DecodeFileName() Failed to decode the Base64Encode filename.{e.Message}");
                        retFileName = fileName;
                    }
                }
            }
            return retFileName;
        }

        #endregion

        #region Synchronizing_Messages_With_Server

        /// <summary>
        ///     サーバへのアップロードのためのCSフロー呼び出し
        /// </summary>
        /// <param name="notification">プロトコル通知機能のインスタンス</param>
        /// <param name="sessionType">セッションのタイプ</param>
        /// <param name="dataStore">データストア</param>
        /// <param name="account">アカウント情報</param>
        /// <param name="service">処理内容</param>
        /// <param name="trigger">取得トリガー種別</param>
        /// <param name="cancelInfo">キャンセル情報</param>
        /// <returns>呼び出し情報</returns>
        public async Task ClientToServerAsync(IProtocolNotification notification, SessionType sessionType, CommonDataStore dataStore, IAccount account, SyncOperationService service,
                                              TriggerType trigger, ICancelInfo cancelInfo)
        {
            // Session wrapper around ClientToServerInternalAsync with a caller-supplied
            // SyncOperationService. It reports OK once the queue is drained and passes any
            // failure, cancellation included, to HandleException; the returned task completes
            // normally in both cases.
            try
            {
                notification.OnSessionStart(account, sessionType, trigger);

                await ClientToServerInternalAsync(dataStore, account, service, cancelInfo.CancellationToken);

                var sessionResult = new SessionResult
                {
                    ErrorCodes = ProtocolErrorCodes.OK
                };
                notification.OnSessionResult(account, sessionType, sessionResult, trigger);
            }
            catch (Exception e)
            {
                DependencyManager.Instance.Container.Resolve<IPlatformImapHandleExceptionService>().HandleException(notification, account, sessionType, e, trigger,
                                                                                                                    cancelInfo.Interrupted);
            }
        }

        /// <summary>
        /// Replays the account's queued operations over a single connection. The queue is checked
        /// first, so no connection is opened when it is empty. After each operation the queue is
        /// read again, which also picks up operations queued in the meantime, and the loop ends
        /// once GetSyncOperationAsync returns null. The client is disconnected in finally even when
        /// an operation's exception ends the loop.
        /// </summary>
        internal virtual async Task ClientToServerInternalAsync(CommonDataStore dataStore, IAccount account, SyncOperationService service, CancellationToken cancellationToken)
        {
            var operation = await service.GetSyncOperationAsync(account);

            if (operation != null)
            {
                var client = Connect(account, cancellationToken);
                try
                {
                    do
                    {
                        var imapOperation = operation.GetImapSyncOperation();
                        // Each operation runs with this service's IMAP factory rather than one of
                        // its own.
                        imapOperation.Factory = Factory;
                        await ExecuteClientToServerEachAsync(dataStore, account, client, service, imapOperation, cancellationToken);
                        operation = await service.GetSyncOperationAsync(account);
                    }
                    while (operation != null);
                }
                finally
                {
                    client.Disconnect(true, cancellationToken);
                }
            }
        }

        /// <summary>
        /// Outcome per operation: ExecuteAsync returning true removes it from the queue; false
        /// leaves it queued. An exception that IsFatalException judges fatal removes the operation
        /// and is swallowed, so one broken operation cannot block the queue; any other exception is
        /// rethrown and ends the whole replay.
        /// </summary>
        internal virtual async Task ExecuteClientToServerEachAsync(CommonDataStore store, IAccount account, IBelriVoImapClient client, SyncOperationService service, ImapSyncOperation operation,
                                                                   CancellationToken cancellationToken)
        {
            try
            {
                if (await operation.ExecuteAsync(store, account, client, service))
                {
                    await service.DeleteSyncOperationAsync(operation.Id);
                }
            }
            catch (Exception e)
            {
                if (DependencyManager.Instance.Container.Resolve<IPlatformImapHandleExceptionService>().IsFatalException(account, e, e.Message))
                {
                    await service.DeleteSyncOperationAsync(operation.Id);
                }
                else
                {
                    throw;
                }
            }
        }

        #endregion

        #region Fetch

        /// <summary>
        /// Batched fetch of the given UIDs with the chosen summary items. Callers pass
        /// SyncMessageUnit, or ten times it for flag checks, as unit, together with a callback for
        /// ImapFetchError values. The work is done by ImapService_Fetch.FetchInternal, which is
        /// handed this instance.
        /// </summary>
        internal virtual IObservable<IEnumerable<IBelriVoMessageSummary>> Fetch(IAccount account, IFolder folder, IList<uint> uidsAll, BelriVoMessageSummaryItems items, int unit,
                                                                                 Action<ImapFetchError> OnError, CancellationToken cancellationToken = default(CancellationToken))
        {
            return ImapService_Fetch.FetchInternal(this, account, folder, uidsAll, items, unit, OnError, cancellationToken);
        }

        #endregion

        #region Fetching_All_Attachment

        /// <summary>
        ///     全ファイル取得CSフロー呼び出し
        /// </summary>
        /// <param name="notification">プロトコル通知機能のインスタンス</param>
        /// <param name="sessionType">セッションのタイプ</param>
        /// <param name="dataStore">データストア</param>
        /// <param name="account">アカウント情報</param>
        /// <param name="folder">取得対象フォルダ</param>
        /// <param name="trigger">取得トリガー種別</param>
        /// <param name="cancelInfo">キャンセル情報</param>
        /// <returns>呼び出し情報</returns>
        public async Task FetchAllPartsAsync(IProtocolNotification notification, SessionType sessionType, CommonDataStore dataStore, IAccount account, IFolder folder, TriggerType trigger,
                                             ICancelInfo cancelInfo)
        {
            // Session wrapper around FetchAllParts for one folder; unlike the attachment,
            // body-structure, body and new-message flows, it does not replay the operation queue
            // first.
            try
            {
                notification.OnSessionStart(account, sessionType, trigger);

                var fetchAllParts = new FetchAllParts(sessionType);
                await fetchAllParts.FetchAllPartsAsync(this, notification, dataStore, account, folder, cancelInfo.CancellationToken, trigger);

                var sessionResult = new SessionResult
                {
                    ErrorCodes = ProtocolErrorCodes.OK
                };
                notification.OnSessionResult(account, sessionType, sessionResult, trigger);
            }
            catch (Exception e)
            {
                DependencyManager.Instance.Container.Resolve<IPlatformImapHandleExceptionService>().HandleException(notification, account, sessionType, e, trigger,
                                                                                                                    cancelInfo.Interrupted);
            }
        }

        #endregion

        #region Fetching_Attachment_Information

        /// <summary>
        /// Copies attachment records from parsed remote messages onto local messages that have none
        /// yet. Pairs are matched by Uid, with the first remote match winning, and kept only when
        /// the local message has no attachments and the remote one has at least one, so a message
        /// that already has attachment rows never gets a second set. Each pair is stored with one
        /// timed AddAttachmentAsync call under the local MessageId, all using the same filter
        /// container.
        /// </summary>
        public async Task UpdateAttachmentInformationAsync(CommonDataStore dataStore, IAccount account, IList<IMessage> remoteMessages, IList<IMessage> localMessages)
        {
            var targets = localMessages
                .Select(arg => new
                {
                    LocalMessage = arg,
                    RemoteMessage = remoteMessages.FirstOrDefault(arg2 => arg.Uid == arg2.Uid)
                })
                .Where(arg => arg.RemoteMessage != null)
                .Where(arg => arg.LocalMessage.Attachment.Count() == 0 && arg.RemoteMessage.Attachment.Count() > 0)
                .ToList();

            var container = dataStore.GetFilterConditionContainer();

            foreach (var target in targets)
            {
                var attachments = new List<IAttachment>();
                for (var i = 0; i < target.RemoteMessage.Attachment.Count(); i++)
                {
                    attachments.Add(target.RemoteMessage.Attachment[i]);
                }

                if (attachments.Any())
                {
                    await TaskUtil.SetStopwatchAsync("ImapService", "AddAttachmentAsync()", dataStore.AddAttachmentAsync(account, target.LocalMessage.MessageId, attachments, container));
                }
            }
        }

        #endregion

        #region Fetching_BodyStructure_Summary

        /// <summary>
        ///     本文情報全取得CSフロー呼び出し。
        /// </summary>
        /// <param name="notification">プロトコル通知機能のインスタンス</param>
        /// <param name="sessionType">セッションのタイプ</param>
        /// <param name="dataStore">データストア</param>
        /// <param name="account">アカウント情報</param>
        /// <param name="folder">取得対象フォルダ</param>
        /// <param name="trigger">取得トリガー種別</param>
        /// <param name="cancelInfo">キャンセル情報</param>
        /// <returns>呼び出し情報</returns>
        public async Task FetchBodyStructureAsync(IProtocolNotification notification, SessionType sessionType, CommonDataStore dataStore, IAccount account, IFolder folder, TriggerType trigger,
                                                  ICancelInfo cancelInfo)
        {
            // Queued operations are replayed before body structures are fetched, so structure data
            // is read after local moves and deletes have reached the server.
            try
            {
                notification.OnSessionStart(account, sessionType, trigger);

                await ClientToServerInternalAsync(dataStore, account, new SyncOperationService(), cancelInfo.CancellationToken);
                await FetchBodyStructureInternalAsync(notification, sessionType, dataStore, account, folder, trigger, cancelInfo.CancellationToken);

                var sessionResult = new SessionResult
                {
                    ErrorCodes = ProtocolErrorCodes.OK
                };
                notification.OnSessionResult(account, sessionType, sessionResult, trigger);
            }
            catch (Exception e)
            {
                DependencyManager.Instance.Container.Resolve<IPlatformImapHandleExceptionService>().HandleException(notification, account, sessionType, e, trigger,
                                                                                                                    cancelInfo.Interrupted);
            }
        }

        internal virtual async Task FetchBodyStructureInternalAsync(IProtocolNotification notification, SessionType sessionType, CommonDataStore dataStore, IAccount account, IFolder folder, TriggerType trigger,
                                                                    CancellationToken cancellationToken = default(CancellationToken))
        {
            // A new FetchBodyStructure is created for each call with the session type and is given
            // this service together with the remaining arguments.
            var fetchBodyStructure = new FetchBodyStructure(sessionType);
            await fetchBodyStructure.FetchBodyStructureAsync(this, notification, sessionType, dataStore, account, folder, cancellationToken, trigger);
        }

        #endregion

        #region Fetching_Message_Body

        /// <summary>
        /// Opens a connection for a single message body and delegates to the overload that takes a
        /// client; the connection is closed in finally whatever happens.
        /// </summary>
        internal async Task GetMessageBodyInternalAsync(IProtocolNotification notification, SessionType sessionType, CommonDataStore dataStore, IAccount account, IFolder folder, long messageId,
                                                        CancellationToken cancellationToken)
        {
            var client = Connect(account, cancellationToken);

            try
            {
                await GetMessageBodyInternalAsync(client, notification, sessionType, dataStore, account, folder, messageId, cancellationToken);
            }
            finally
            {
                client.Disconnect(true, cancellationToken);
            }
        }

        /// <summary>
        /// Variant for a caller that already holds a client and an open folder. The download by
        /// GetMessageBody happens immediately on the calling thread; only storing the result is
        /// chained after lastTask, so the stores run one after another in call order while
        /// downloads are not held back. When the body is already received or the download returns
        /// null, the returned task does nothing with the message.
        /// </summary>
        public virtual Task GetMessageBodyInternalAsync(IBelriVoImapClient client, IProtocolNotification notification, SessionType sessionType, CommonDataStore dataStore, IAccount account,
                                                        IBelriVoMailFolder imapFolder, IFolder folder, IBelriVoMessageSummary summary, IMessage message,
                                                        IFilterConditionContainer container, Task lastTask, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (message.IsBodyReceived)
            {
            	return Task.Run(() =>
                {
                    // 再取得 
                    return;
                });
            }

            var body = client.GetMessageBody(imapFolder, summary, cancellationToken);
            if (body == null)
            {
            	return Task.Run(() => 
            	{
            		// 本文取得失敗のためbodyがnull
            		return;
            	});
            }

            // ContinueWith runs the lambda whether lastTask succeeded or failed, since no
            // continuation options are given. Because the lambda is async, ContinueWith yields a
            // Task<Task>; Unwrap returns a task that finishes only when the inner store work does
            // and carries its exceptions. Inside, the body is set, unreferenced inline attachments
            // are downgraded to NORMAL, the body is saved with the given container and
            // OnBodyReceived is raised.
            return lastTask.ContinueWith(async arg =>
                                   {
                                       message.SetBody(body.ContentType, body.BodyData, body.BodySize, body.IsBodyBroken,
                                           body.IsBodyBrokenTail, body.IsBodyReceived, body.BodyOriginalData);

                                       foreach (var attachment in message.Attachment)
                                       {
                                           if (MessageParser.IsUnusedInlineAttachment(attachment, body.BodyData))
                                           {
                                               await dataStore.UpdateAttachmentTypeAsync(account, attachment.Url, (int) AttachmentType.NORMAL, container);
                                           }
                                       }

                                       await dataStore.UpdateMessageBodyRx(account, message, container);

                                       notification.OnBodyReceived(account, sessionType, folder, message.MessageId);
                                   }).Unwrap();
        }

        /// <summary>
        /// Loads the message by id, blocking on the observable, and does nothing if it is missing
        /// or its body is already received. Otherwise the body is downloaded by folder name, set on
        /// the message, unreferenced inline attachments are downgraded to NORMAL, the body is saved
        /// and OnBodyReceived is raised. A null body from the server leaves everything untouched,
        /// and both store updates pass a null filter container.
        /// </summary>
        internal virtual async Task GetMessageBodyInternalAsync(IBelriVoImapClient client, IProtocolNotification notification, SessionType sessionType, CommonDataStore dataStore, IAccount account,
                                                                IFolder folder, long messageId, CancellationToken cancellationToken)
        {
            var message = dataStore.GetMessageRx(new[] { messageId }).ToEnumerable().FirstOrDefault();

            if (message != null && !message.IsBodyReceived)
            {
                    var body = client.GetMessageBody(folder.FolderName, message, cancellationToken);
                    if (body != null)
                    {
                        message.SetBody(body.ContentType, body.BodyData, body.BodySize, body.IsBodyBroken,
                    body.IsBodyBrokenTail, body.IsBodyReceived, body.BodyOriginalData);

                        foreach (var attachment in message.Attachment)
                        {
                            if (MessageParser.IsUnusedInlineAttachment(attachment, body.BodyData))
                            {
                                await dataStore.UpdateAttachmentTypeAsync(account, attachment.Url, (int)AttachmentType.NORMAL, null);
                            }
                        }

                        // 本文取得成功
                        await dataStore.UpdateMessageBodyRx(account, message, null).GetAwaiter();

                        notification.OnBodyReceived(account, sessionType, folder, message.MessageId);
                    }
            }
        }

        /// <summary>
        /// Session wrapper for one body: queued operations are replayed first, then the
        /// own-connection overload of GetMessageBodyInternalAsync reads and stores the body.
        /// </summary>
        public async Task GetMessageBodyAsync(IProtocolNotification notification, SessionType sessionType, CommonDataStore dataStore, IAccount account, IFolder folder, long messageId,
                                              TriggerType trigger, ICancelInfo cancelInfo)
        {
            try
            {
                notification.OnSessionStart(account, sessionType, trigger);

                await ClientToServerInternalAsync(dataStore, account, new SyncOperationService(), cancelInfo.CancellationToken);
                await GetMessageBodyInternalAsync(notification, sessionType, dataStore, account, folder, messageId, cancelInfo.CancellationToken);

                var sessionResult = new SessionResult
                {
                    ErrorCodes = ProtocolErrorCodes.OK
                };
                notification.OnSessionResult(account, sessionType, sessionResult, trigger);
            }
            catch (Exception e)
            {
                DependencyManager.Instance.Container.Resolve<IPlatformImapHandleExceptionService>().HandleException(notification, account, sessionType, e, trigger,
                                                                                                                    cancelInfo.Interrupted);
            }
        }
        #endregion

        #region Synchronizing_Local_Mailbox_With_Server

        /// <summary>
        ///     差分取得CSフロー呼び出し
        /// </summary>
        /// <param name="notification">プロトコル通知機能のインスタンス</param>
        /// <param name="sessionType">セッションのタイプ</param>
        /// <param name="dataStore">データストア</param>
        /// <param name="account">アカウント情報</param>
        /// <param name="folders">同期を取りたいフォルダ</param>
        /// <param name="trigger">取得トリガー種別</param>
        /// <param name="cancelInfo">キャンセル情報</param>
        /// <returns>呼び出し情報</returns>
        public async Task ServerToClientAsync(IProtocolNotification notification, SessionType sessionType, CommonDataStore dataStore, IAccount account, IList<IFolder> folders, TriggerType trigger,
                                              ICancelInfo cancelInfo)
        {
            // Folders are handled one after another, and an exception in any of them stops the
            // remaining folders and sends the session result through HandleException. This flow
            // does not replay queued operations first.
            try
            {
                notification.OnSessionStart(account, sessionType, trigger);

                foreach (var folder in folders)
                {
                    await TaskUtil.SetStopwatchAsync("ImapService", nameof(ServerToClientInternalAsync) + "()", ServerToClientInternalAsync(dataStore, account, folder, cancelInfo.CancellationToken));

                    // 取得中処理登録に紐つく処理をimap待ち受け到達タイミングを遅くしないため、同期でなく非同期手探で対応したいかったので、ここでタスク登録を行う
                    var param = new ReceiveBodyStructureParams()
                    {
                        Folder = folder
                    };

                    ProtocolTaskManager.FetchBodyStructure(account, param, null, trigger, null);

                    ProtocolTaskManager.FetchAllParts(account, folder, trigger);
                }

                var sessionResult = new SessionResult
                {
                    ErrorCodes = ProtocolErrorCodes.OK
                };
                notification.OnSessionResult(account, sessionType, sessionResult, trigger);
            }
            catch (Exception e)
            {
                DependencyManager.Instance.Container.Resolve<IPlatformImapHandleExceptionService>().HandleException(notification, account, sessionType, e, trigger,
                                                                                                                    cancelInfo.Interrupted);
            }
        }

        /// <summary>
        /// Overridable step that delegates to SyncLocalMessagesAsync.
        /// </summary>
        internal virtual async Task ServerToClientInternalAsync(CommonDataStore dataStore, IAccount account, IFolder folder, CancellationToken cancellationToken)
        {
            await SyncLocalMessagesAsync(dataStore, account, folder, cancellationToken);
        }

        /// <summary>
        /// Reconciles the recent window of a folder: flags of messages present on both sides are
        /// refreshed, and local messages the server no longer lists, or marks as removed, are
        /// deleted locally. No new messages are added here.
        /// </summary>
        internal async Task SyncLocalMessagesAsync(CommonDataStore dataStore, IAccount account, IFolder folder, CancellationToken cancellationToken)
        {
            var trigger = Trigger ?? TriggerType.SCHEDULED;

            // The window starts SyncPeriod(trigger) days before now: with a SyncPeriod of 7, the
            // local query covers messages delivered in the last 7 days up to long.MaxValue, and
            // the server search uses the same start.
            var from = DateTime.Now.AddDays(-AccountBehaviorResolver.Resolve(account).SyncActionBehavior.SyncPeriod(trigger));
            var deliveredAfter = DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(from);

            var localUids = await dataStore.GetUidListInFolderAsync(folder.FolderId, deliveredAfter, long.MaxValue);
            // A Uid of 0 or below marks a local record without a server UID; such records are kept
            // out of both the flag sync and the deletion list.
            var localMessages = localUids.Where(arg => arg.Uid > 0).ToList();
           
            var serverMessages = Search(this, account, folder, Factory.GetSearchQueryFactory().DeliveredAfter(from), cancellationToken).ToList();

            var deletionFlaggedMessageIds = await TaskUtil.SetStopwatchAsync("ImapService", nameof(UpdateLocalMessageFlagsAsync) + "()", UpdateLocalMessageFlagsAsync(folder, dataStore, account, serverMessages, localMessages, cancellationToken));

            // Holds the UIDs the server search returned; a local message in the window whose UID
            // is not in this set is treated as gone from the server.
            var localUidSet = new HashSet<uint>(serverMessages);

            var localDeleteUidDatas = localMessages.Where(arg => arg.Uid > 0).Where(arg => !localUidSet.Contains((uint)arg.Uid));

            // Messages the flag sync found marked removed and messages missing from the server are
            // deleted together in one call.
            var deleteUidDatas = deletionFlaggedMessageIds.Concat(localDeleteUidDatas);

            await TaskUtil.SetStopwatchAsync("ImapService", nameof(DeleteMessagesFromServerAsync) + "()", DeleteMessagesFromServerAsync(dataStore, account, deleteUidDatas.ToList()));
        }

        /// <summary>
        /// Applies server flags to local messages. Local records are indexed by Uid; ToLookup
        /// followed by ToDictionary keeps the first record when a UID repeats, where ToDictionary
        /// alone would throw. The matching MessageIds are loaded with flags in batches of
        /// SyncMessageUnit, and each message whose flag, read state or reply status differs gets a
        /// flags container. All containers are written in one UpdateMessageFlagsRx call after the
        /// stream ends, and an empty summary list returns without touching the store.
        /// </summary>
        internal async Task UpdateMessagesFromServerAsync(CommonDataStore dataStore, IAccount account, IList<IBelriVoMessageSummary> comparisonSummaries, IEnumerable<IUidData> localMessages)
        {
            if (!comparisonSummaries.Any())
            {
                return;
            }
            
            IList<long> ids = new List<long>();

            var dic = localMessages.ToLookup(arg => arg.Uid).ToDictionary(arg => arg.Key, arg => arg.FirstOrDefault());
            
            foreach (var summary in comparisonSummaries)
            {
                if (dic.TryGetValue(summary.Uid, out var message))
                {
                    ids.Add(message.MessageId);
                }
            }
            
            // SyncOperationServiceによる同期処理を上書きしないような処理（IMAP取得結果をアプリにおける操作結果が逆転して適用する）を行わないようにする
            var convertSummaries = await ConvertSummaryFromSyncOperationAsync(account, comparisonSummaries, new SyncOperationService());

            var changedFlagsContainers = new List<IFlagsContainer>();

            var source = new TaskCompletionSource<bool>();

            var messageLoadOption = new MessageLoadOptionBuilder().LoadFlag(true);

            // Rx delivers OnNext calls one after another, so appending to the plain list needs no
            // lock. An error completes the wait with false, which is not inspected: the update
            // below still runs with the containers collected before the error.
            dataStore.GetMessageRx(ids, messageLoadOption.Build())
                .Buffer(AccountBehaviorResolver.Resolve(account).SyncActionBehavior.SyncMessageUnit)
                .Subscribe(
                    messages =>
                    {
                        var dicMessages = messages.ToLookup(m => m.Uid)
                            .ToDictionary(m => m.Key, m => m.FirstOrDefault());

                        // Per batch, summaries whose UID has no loaded message or that the server
                        // marks removed are skipped, and only messages whose flags differ from the
                        // summary produce a container.
                        var changedContainers = convertSummaries
                            .Select(summary => new
                                { message = dicMessages.TryGetValue(summary.Uid, out var message) ? message : null, summary = summary })
                            .Where(arg => arg.message != null)
                            .Where(arg => !arg.summary.IsRemoved)
                            .Where(arg => !CompareFlags(arg.message, arg.summary))
                            .Select(arg => CreateFlagsContainer(account, arg.message, arg.summary))
                            .Where(arg => arg != null);

                        changedFlagsContainers.AddRange(changedContainers);
                    },
                    error =>
                    {
                        source.SetResult(false);
                    }, () =>
                    {
                        source.SetResult(true);
                    });

            await source.Task;

            if (changedFlagsContainers.Any())
            {
                await dataStore.UpdateMessageFlagsRx(changedFlagsContainers.ToList()).GetAwaiter();
            }
        }

        /// <summary>
        /// Returns editable copies of all summaries with the values of queued SetFlagOperation
        /// entries laid over them, so a pending local flag change is not undone by older server
        /// state. Flagged sets Flag and Seen sets Read to the operation's Value, while Answered
        /// sets Status to REPLY whatever the Value is. Operations are applied in queue order, so a
        /// later one for the same message wins. A null queue, or one without SetFlagOperation
        /// entries, returns the copies unchanged.
        /// </summary>
        internal virtual async Task<IEnumerable<IBelriVoMessageSummary>> ConvertSummaryFromSyncOperationAsync(IAccount account, IEnumerable<IBelriVoMessageSummary> summaries, SyncOperationService service)
        {
            var resultSummaries = summaries.Select(summary => new EditableMailKitMessageSummary(summary)).ToList();

            var allOperation = await service.GetAllSyncOperationsAsync(account);

            var setFlagOperations = allOperation?.Where(op => op is SetFlagOperation).Select(op => op as SetFlagOperation).ToList();
            if (setFlagOperations == null || !setFlagOperations.Any())
            {
                return resultSummaries;
            }

            foreach (var op in setFlagOperations)
            {
                var uids = op.GetUids();
                // UIDs are compared as strings: a summary with Uid 42 matches an operation UID of
                // "42".
                foreach (var summary in resultSummaries.FindAll(arg => uids.Any(arg2 => arg.Uid.ToString() == arg2)))
                {
                    if (op.Flags.HasFlag(Flags.Flagged))
                    {
                        summary.Flag = op.Value;
                    }

                    if (op.Flags.HasFlag(Flags.Answered))
                    {
                        summary.Status = MessageStatus.REPLY;
                    }

                    if (op.Flags.HasFlag(Flags.Seen))
                    {
                        summary.Read = op.Value;
                    }
                }
            }
            return resultSummaries;
        }

        /// <summary>
        /// Deletes local message records: the MessageIds of the given entries are loaded in batches
        /// of SyncMessageUnit, and each batch is removed with DeleteMessagesAsync, waited for
        /// synchronously inside OnNext. An empty list returns at once, and a stream error ends the
        /// wait without being rethrown.
        /// </summary>
        internal async Task DeleteMessagesFromServerAsync(CommonDataStore dataStore, IAccount account, IList<IUidData> deletedMessageIds)
        {
            if (!deletedMessageIds.Any())
            {
                return;
            }

            var source = new TaskCompletionSource<bool>();

            dataStore.GetMessageRx(deletedMessageIds.Select(arg => arg.MessageId).ToList())
                .Buffer(AccountBehaviorResolver.Resolve(account).SyncActionBehavior.SyncMessageUnit)
                .Subscribe(
                    messages =>
                    {
                        TaskUtil.GetResult(() => dataStore.DeleteMessagesAsync(account, messages));
                    },
                    error =>
                    {
                        source.SetResult(false);
                    }, () =>
                    {
                        source.SetResult(true);
                    });

            await source.Task;
        }

        /// <summary>
        /// Returns true only when both are non-null and their Uid, Flag, REPLY bit of Status and
        /// Read all match; other Status bits are ignored. Null on either side counts as different.
        /// </summary>
        internal virtual bool CompareFlags(IMessage message, IBelriVoMessageSummary summary)
        {
            if (message == null || summary == null)
            {
                return false;
            }

            if (message.Uid != summary.Uid)
            {
                return false;
            }

            if (message.Flag != summary.Flag)
            {
                return false;
            }

            if (message.Status.HasFlag(MessageStatus.REPLY) != summary.Status.HasFlag(MessageStatus.REPLY))
            {
                return false;
            }

            if (message.Read != summary.Read)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a flags update that takes Flag and Read from the server summary. Status only
        /// changes in its REPLY bit: since &amp; binds tighter than |, the expression for a summary
        /// with REPLY is (Status &amp; FORWARD) | (Status | REPLY), which equals Status with REPLY
        /// added, so FORWARD becomes FORWARD|REPLY; without REPLY on the server, REPLY|FORWARD
        /// becomes FORWARD. Status is passed to the builder only when it changes. A null message
        /// gives null, which callers filter out.
        /// </summary>
        internal virtual IFlagsContainer CreateFlagsContainer(IAccount account, IMessage message, IBelriVoMessageSummary summary)
        {
            if (message == null)
            {
                return null;
            }

            var builder = new FlagsContainerBuilder(account.AccountId, message)
                .Flag(summary.Flag)
                .Read(summary.Read);

            var newStatus = summary.Status.HasFlag(MessageStatus.REPLY) ? message.Status & MessageStatus.FORWARD | (message.Status | MessageStatus.REPLY) : message.Status & ~MessageStatus.REPLY;

            if (newStatus != message.Status)
            {
                builder.Status(newStatus);
            }

            return builder.Build();
        }

        /// <summary>
        /// Maps a server folder to a local folder record with its full name, UidValidity and unread
        /// count. A folder named INBOX in any letter case, "inbox" included, becomes Inbox whatever
        /// type the caller passed.
        /// </summary>
        internal static IFolder ConvertFolder(CommonDataStore dataStore, IAccount account, IBelriVoMailFolder folder, FolderType folderType)
        {
            var builder = dataStore.GetFolderBuilder(account);

            builder.FolderName(folder.FullName);
            builder.UidValidity(folder.UidValidity);
            builder.RemoteUnreadCount(folder.Unread);

            if (string.Compare("INBOX", folder.FullName, StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                builder.FolderType(FolderType.Inbox);
            }
            else
            {
                builder.FolderType(folderType);
            }

            return builder.Build();
        }

        /// <summary>
        /// The special-use kind is mapped first, so kinds without their own case end up as UserMade
        /// folders.
        /// </summary>
        internal static IFolder ConvertFolder(CommonDataStore dataStore, IAccount account, IBelriVoMailFolder folder, BelriVoSpecialFolder specialFolderType)
        {
            var folderType = ConvertToFolderType(specialFolderType);

            return ConvertFolder(dataStore, account, folder, folderType);
        }

        /// <summary>
        /// Normal and any value without its own case map to UserMade.
        /// </summary>
        internal static FolderType ConvertToFolderType(BelriVoSpecialFolder type)
        {
            switch (type)
            {
                case BelriVoSpecialFolder.All:
                    return FolderType.All;
                case BelriVoSpecialFolder.Archive:
                    return FolderType.Archive;
                case BelriVoSpecialFolder.Drafts:
                    return FolderType.Drafts;
                case BelriVoSpecialFolder.Flagged:
                    return FolderType.Flagged;
                case BelriVoSpecialFolder.Junk:
                    return FolderType.Junk;
                case BelriVoSpecialFolder.Sent:
                    return FolderType.Sent;
                case BelriVoSpecialFolder.Trash:
                    return FolderType.Trash;
                case BelriVoSpecialFolder.Normal:
                default:
                    return FolderType.UserMade;
            }
        }

        /// <summary>
        /// Drarinix_Imap and Drarinix_AddressPortable accounts get FolderTypeResolverDrarinix; all
        /// other service types get FolderTypeResolverDefault. A new resolver is created on each
        /// call.
        /// </summary>
        private IFolderTypeResolver GetFolderTypeConverter(IAccount account)
        {
            var serviceType = account.ServiceType;
            if (serviceType == AccountServiceType.Drarinix_Imap || serviceType == AccountServiceType.Drarinix_AddressPortable)
            {
                return new FolderTypeResolverDrarinix();
            }
            return new FolderTypeResolverDefault();
        }

        /// <summary>
        /// Used when the server does not report special folders; the account's resolver picks each
        /// folder's type.
        /// </summary>
        internal List<IFolder> ConvertNormalFolder(CommonDataStore dataStore, IAccount account, List<IBelriVoMailFolder> folders)
        {
            return GetFolderTypeConverter(account).ConvertNormalFolder(dataStore, account, folders);
        }

        /// <summary>
        /// Flattens the server's special-folder grouping into one list. When the client reports
        /// special folders, each group's key decides the type; otherwise the account's resolver
        /// decides. A folder name already taken from an earlier group is skipped, so the first
        /// group enumerated decides its type, and the Exists check scans the list each time, making
        /// this quadratic in the folder count.
        /// </summary>
        internal List<IFolder> ConvertFolderList(IBelriVoImapClient client, CommonDataStore dataStore, IAccount account, Dictionary<BelriVoSpecialFolder, List<IBelriVoMailFolder>> remoteFolders)
        {
            var folderList = new List<IFolder>();
            foreach (var folders in remoteFolders)
            {
                List<IFolder> list;

                if (client.HasSpecialFolder())
                {
                    list = folders.Value.Select(arg => ConvertFolder(dataStore, account, arg, folders.Key)).ToList();
                }
                else
                {
                    list = ConvertNormalFolder(dataStore, account, folders.Value);
                }

                foreach (var folder in list)
                {
                    if (!folderList.Exists(arg => arg.FolderName == folder.FolderName))
                    {
                        folderList.Add(folder);
                    }
                }
            }

            return folderList;
        }

        internal async Task UpdateFolderDelimiterIfNeededAsync(IAccount account, Dictionary<BelriVoSpecialFolder, List<IBelriVoMailFolder>> folders)
        {
            // Takes the first separator that is not NUL across all groups; FirstOrDefault yields
            // NUL when none is set, and then nothing is written. The account is updated only when
            // the one-character string differs from the stored delimiter, e.g. a stored "." and a
            // server '/' store "/".
            var separator = folders.SelectMany(arg => arg.Value).Select(arg => arg.DirectorySeparator).FirstOrDefault(arg => arg != '\0');

            if (separator != '\0')
            {
                var str = $"{separator}";
                if (str != account.FolderDelimiter)
                {
                    var editableAccount = new EditableAccount(account) { FolderDelimiter = str };

                    await new AccountManager().UpdateAccountAsync(editableAccount);
                }
            }
        }

        /// <summary>
        /// Folder sync on its own connection: list server folders, update the delimiter, convert,
        /// then compare with local folders other than LocalBox. With no such local folders
        /// everything is created; otherwise SynchronizeFolders adds, renames, deletes and updates
        /// unread counts. Missing system folders are added last. LocalBox folders are left out of
        /// the comparison, so this sync never deletes them.
        /// </summary>
        internal async Task SyncRemoteFolderInternalAsync(IProtocolNotification notification, IAccount account, CancellationToken cancellationToken)
        {
            var client = Connect(account, cancellationToken);

            try
            {
                // A new CommonDataStore is created here rather than taken from the caller.
                var dataStore = new CommonDataStore();

                var remoteFolders = client.GetFolders(cancellationToken);

                await UpdateFolderDelimiterIfNeededAsync(account, remoteFolders);

                var folders = ConvertFolderList(client, dataStore, account, remoteFolders);

                var localFolders = (await dataStore.GetFolderListAsync(account)).Where(arg => arg.FolderType != FolderType.LocalBox).ToList();

                if (localFolders.Count == 0)
                {
                    await dataStore.CreateFolderAsync(account, folders, false);
                }
                else
                {
                    await SynchronizeFolders(dataStore, account, folders, localFolders);
                }

                await FinishedSyncFolderAsync(account, dataStore);
            }
            finally
            {
                client.Disconnect(true, cancellationToken);
            }
        }

        /// <summary>
        /// Session wrapper for the folder sync; it does not replay queued operations first.
        /// </summary>
        public async Task SyncRemoteFolderAsync(IProtocolNotification notification, SessionType sessionType, IAccount account, TriggerType trigger, ICancelInfo cancelInfo)
        {
            try
            {
                notification.OnSessionStart(account, sessionType, trigger);

                await SyncRemoteFolderInternalAsync(notification, account, cancelInfo.CancellationToken);

                var sessionResult = new SessionResult
                {
                    ErrorCodes = ProtocolErrorCodes.OK
                };
                notification.OnSessionResult(account, sessionType, sessionResult, trigger);
            }
            catch (Exception e)
            {
                DependencyManager.Instance.Container.Resolve<IPlatformImapHandleExceptionService>().HandleException(notification, account, sessionType, e, trigger,
                                                                                                                    cancelInfo.Interrupted);
            }
        }

        /// <summary>
        /// Adds records for any of Inbox, Sent, Drafts and Trash still missing after the sync,
        /// passing true to CreateFolderAsync where the sync steps pass false.
        /// </summary>
        internal async Task FinishedSyncFolderAsync(IAccount account, CommonDataStore dataStore)
        {
            var folders = await GetEmptySystemFolderAsync(account, dataStore);
            if (folders.Any())
            {
                await dataStore.CreateFolderAsync(account, folders, true);
            }
        }

        /// <summary>
        ///     サーバーに存在するが、サマリーをまだ取りに行ってない且つローカルにすでにあるシステムフォルダを取得します
        /// </summary>
        /// <param name="account"> アカウント </param>
        /// <param name="dataStore"> データベースストア </param>
        /// <returns> 新規フォルダのリスト </returns>
        internal async Task<List<IFolder>> GetEmptySystemFolderAsync(IAccount account, CommonDataStore dataStore)
        {
            // ローカルからフォルダを取得
            var localFolders = await dataStore.GetFolderListAsync(account);

            // Inbox フォルダを探す
            var systemFolderList = new List<FolderType>
            {
                FolderType.Inbox, 
                FolderType.Sent, 
                FolderType.Drafts, 
                FolderType.Trash, 
            };
            
            // For each of the four system types not yet present locally (any folder of that type
            // counts), a record is built with just a name from the account's resolver and the
            // type, so it carries no UidValidity or unread count. Example: with only Inbox and
            // Trash stored locally, the result holds Sent and Drafts in that order.
            var result = new List<IFolder>();
            foreach (var type in systemFolderList)
            {
                if (localFolders.Any(a => a.FolderType == type))
                {
                    continue;
                }

                var folderTypeConverter = GetFolderTypeConverter(account);
                switch (type)
                {
                    case FolderType.Inbox:
                        var inbox = dataStore.GetFolderBuilder(account)
                            .FolderName(folderTypeConverter.ResolveSystemFolderName(FolderType.Inbox))
                            .FolderType(FolderType.Inbox)
                            .Build();
                        result.Add(inbox);
                        break;
                    case FolderType.Sent:
                        var sent = dataStore.GetFolderBuilder(account)
                            .FolderName(folderTypeConverter.ResolveSystemFolderName(FolderType.Sent))
                            .FolderType(FolderType.Sent)
                            .Build();
                        result.Add(sent);
                        break;
                    case FolderType.Drafts:
                        var drafts = dataStore.GetFolderBuilder(account)
                            .FolderName(folderTypeConverter.ResolveSystemFolderName(FolderType.Drafts))
                            .FolderType(FolderType.Drafts)
                            .Build();
                        result.Add(drafts);
                        break;
                    case FolderType.Trash:
                        var trash = dataStore.GetFolderBuilder(account)
                            .FolderName(folderTypeConverter.ResolveSystemFolderName(FolderType.Trash))
                            .FolderType(FolderType.Trash)
                            .Build();
                        result.Add(trash);
                        break;
                }
            }

            return result;
        }

        /// <summary>
        ///     Check if the folder with the same UidValidity exists locally or remotely
        /// </summary>
        /// <param name="store">BelriVo Original DataStore Instance</param>
        /// <param name="account">BelriVo Account Model</param>
        /// <param name="remoteFolders">List of folders on the server</param>
        /// <param name="localFolders">List of folders in the app</param>
        internal async Task SynchronizeFoldersWithUidValidity(CommonDataStore store, IAccount account, List<IFolder> remoteFolders, List<IFolder> localFolders)
        {
            // Matching by UidValidity lets a renamed server folder keep its local record: a match
            // with a different name is renamed in place. Remote folders with UidValidity 0 take no
            // part, so they are neither matched nor created. Matched local folders are removed
            // from the working list and whatever remains afterwards is deleted. updateList and
            // remoteUnreadCountList are parallel lists, entry i of one belonging to entry i of the
            // other. Creation, deletion and unread updates run in that order after the loop;
            // renames happen inside it.
            var addFolderList = new List<IFolder>();
            var updateList = new List<IFolder>();
            var remoteUnreadCountList = new List<int>();

            foreach (var remoteFolder in remoteFolders.Where(arg => arg.UidValidity > 0))
            {
                var localFolder = localFolders.Find(obj => obj.UidValidity == remoteFolder.UidValidity);
                if (localFolder != null)
                {
                    if (localFolder.RemoteUnreadCount != remoteFolder.RemoteUnreadCount)
                    {
                        updateList.Add(localFolder);
                        remoteUnreadCountList.Add(remoteFolder.RemoteUnreadCount);
                    }

                    if (localFolder.FolderName != remoteFolder.FolderName)
                    {
                        await store.RenameFolderAsync(account, localFolder, remoteFolder.FolderName, false);
                    }

                    localFolders.Remove(localFolder);
                }
                else
                {
                    addFolderList.Add(remoteFolder);
                }
            }

            if (addFolderList.Count > 0)
            {
                await store.CreateFolderAsync(account, addFolderList, false);
            }

            if (localFolders.Count > 0)
            {
                var deleteFolderIds = localFolders.Select(arg => arg.FolderId).ToList();
                await store.DeleteFolderAsync(account, deleteFolderIds, false);
            }

            if (remoteUnreadCountList.Count > 0)
            {
                await store.UpdateRemoteUnreadCountAsync(account, updateList, remoteUnreadCountList);
            }

            await Task.Yield();
        }

        /// <summary>
        ///     Check if the folder with the same FolderName exists locally or remotely
        /// </summary>
        /// <param name="store">BelriVo Original DataStore Instance</param>
        /// <param name="account">BelriVo Account Model</param>
        /// <param name="remoteFolders">List of folders on the server</param>
        /// <param name="localFolders">List of folders in the app</param>
        internal async Task SynchronizeFoldersWithFolderName(CommonDataStore store, IAccount account, List<IFolder> remoteFolders, List<IFolder> localFolders)
        {
            // Same reconciliation as the UidValidity variant but matched by exact FolderName, so a
            // server-side rename shows up as one folder created and one deleted. Every remote
            // folder takes part here.
            var addFolderList = new List<IFolder>();
            var updateList = new List<IFolder>();
            var remoteUnreadCountList = new List<int>();

            foreach (var remoteFolder in remoteFolders)
            {
                var localFolder = localFolders.Find(obj => obj.FolderName == remoteFolder.FolderName);
                if (localFolder != null)
                {
                    if (localFolder.RemoteUnreadCount != remoteFolder.RemoteUnreadCount)
                    {
                        updateList.Add(localFolder);
                        remoteUnreadCountList.Add(remoteFolder.RemoteUnreadCount);
                    }

                    localFolders.Remove(localFolder);
                }
                else
                {
                    addFolderList.Add(remoteFolder);
                }
            }

            if (addFolderList.Count > 0)
            {
                await store.CreateFolderAsync(account, addFolderList, false);
            }

            if (localFolders.Count > 0)
            {
                var deleteFolderIds = localFolders.Select(arg => arg.FolderId).ToList();
                await store.DeleteFolderAsync(account, deleteFolderIds, false);
            }

            if (remoteUnreadCountList.Count > 0)
            {
                await store.UpdateRemoteUnreadCountAsync(account, updateList, remoteUnreadCountList);
            }

            await Task.Yield();
        }

        /// <summary>
        ///     Synchronize folders
        /// </summary>
        /// <param name="store">BelriVo Original DataStore Instance</param>
        /// <param name="account">BelriVo Account Model</param>
        /// <param name="remoteFoldersOirinal">List of folders on the server</param>
        /// <param name="localFoldersOirinal">List of folders in the app</param>
        internal async Task SynchronizeFolders(CommonDataStore store, IAccount account, IList<IFolder> remoteFoldersOirinal, IList<IFolder> localFoldersOirinal)
        {
            // The lists are copied because both helpers remove matched entries from the local
            // list; the caller's lists stay as they were. A single remote folder with UidValidity
            // above 0 is enough to switch the whole sync to UidValidity matching.
            var remoteFolders = new List<IFolder>(remoteFoldersOirinal);
            var localFolders = new List<IFolder>(localFoldersOirinal);

            if (remoteFolders.Count(arg => arg.UidValidity > 0) > 0)
            {
                await SynchronizeFoldersWithUidValidity(store, account, remoteFolders, localFolders);
            }
            else
            {
                await SynchronizeFoldersWithFolderName(store, account, remoteFolders, localFolders);
            }
        }
        #endregion

        #region Synchronizing_New_Messages

        /// <summary>
        /// Returns 100 unless a subclass overrides it.
        /// </summary>
        public virtual int MessageSubscribeBufferSize => MessageSubscribeBufferSizeValue;

        /// <summary>
        ///     新着取得CSフロー呼び出し
        /// </summary>
        /// <param name="notification">プロトコル通知機能のインスタンス</param>
        /// <param name="sessionType">セッションのタイプ</param>
        /// <param name="dataStore">データストア</param>
        /// <param name="account">アカウント情報</param>
        /// <param name="folders">取得対象フォルダ</param>
        /// <param name="trigger">取得トリガー種別</param>
        /// <param name="cancelInfo">キャンセル情報</param>
        /// <returns>呼び出し情報</returns>
        public async Task SyncMessagesAsync(IProtocolNotification notification, SessionType sessionType, CommonDataStore dataStore, IAccount account,
                                            IList<IFolder> folders, TriggerType trigger, ICancelInfo cancelInfo)
        {
            // Queued operations are replayed once for the session, then each folder's new messages
            // are fetched in turn; an exception in one folder stops the remaining folders.
            try
            {
                notification.OnSessionStart(account, sessionType, trigger);

                await ClientToServerInternalAsync(dataStore, account, new SyncOperationService(), cancelInfo.CancellationToken);

                foreach (var folder in folders)
                {
                    await TaskUtil.SetStopwatchAsync("ImapService", nameof(FetchNewMessagesAsync) + "()", FetchNewMessagesAsync(notification, dataStore, sessionType, account, folder, cancelInfo.CancellationToken));
                }

                var sessionResult = new SessionResult
                {
                    ErrorCodes = ProtocolErrorCodes.OK
                };
                notification.OnSessionResult(account, sessionType, sessionResult, trigger);
            }
            catch (Exception e)
            {
                DependencyManager.Instance.Container.Resolve<IPlatformImapHandleExceptionService>().HandleException(notification, account, sessionType, e, trigger,
                                                                                                                    cancelInfo.Interrupted);
            }
        }

        /// <summary>
        ///     メール本文取得
        /// </summary>
        /// <param name="notification">プロトコル通知機能のインスタンス</param>
        /// <param name="sessionType">セッションのタイプ</param>
        /// <param name="dataStore">データストア</param>
        /// <param name="account">アカウント情報</param>
        /// <param name="folders">同期を取りたいフォルダ</param>
        /// <param name="periodStartRequest">同期の下限</param>
        /// <param name="periodEndRequest">同期の上限</param>
        /// <param name="trigger">取得トリガー種別</param>
        /// <param name="cancelInfo">キャンセル情報</param>
        /// <returns>呼び出し情報</returns>
        public virtual async Task SyncMessagesAsync(IProtocolNotification notification, SessionType sessionType, CommonDataStore dataStore, IAccount account, IList<IFolder> folders,
                                                    long periodStartRequest, long periodEndRequest, TriggerType trigger, ICancelInfo cancelInfo)
        {
            // Period-based variant: for each folder, GetMessagesAsync syncs the requested span and
            // a body-structure fetch is then queued through ProtocolTaskManager. The period values
            // are passed through unchanged. Unlike the other SyncMessagesAsync overload, it does
            // not replay queued operations first.
            try
            {
                notification.OnSessionStart(account, sessionType, trigger);

                var folderIds = new HashSet<long>();
                foreach (var folder in folders)
                {
                    await GetMessagesAsync(notification, dataStore, account, folder, periodStartRequest, periodEndRequest, cancelInfo.CancellationToken);

                    var param = new ReceiveBodyStructureParams()
                    {
                        Folder = folder
                    };
                    ProtocolTaskManager.FetchBodyStructure(account, param, null, trigger, null);
                    folderIds.Add(folder.FolderId);
                }

                var sessionResult = new SessionResult
                {
                    ErrorCodes = ProtocolErrorCodes.OK
                };
                notification.OnSessionResult(account, sessionType, sessionResult, trigger);
            }
            catch (Exception e)
            {
                DependencyManager.Instance.Container.Resolve<IPlatformImapHandleExceptionService>().HandleException(notification, account, sessionType, e, trigger,
                                                                                                                    cancelInfo.Interrupted);
            }
        }

        /// <summary>
        ///     ローカルがもつメールのフラグを可能な限りサーバから取得した情報をもとに再適用
        ///     キャッシュ更新含む
        /// </summary>
        /// <param name="dataStore">データストア</param>
        /// <param name="account">アカウント</param>
        /// <param name="serverUids">sync対象のサーバ上uidリスト</param>
        /// <param name="localMessages">同期したいローカルのメールのリスト</param>
        /// <returns>同期処理が完了したら</returns>
        internal virtual async Task<IEnumerable<IUidData>> UpdateLocalMessageFlagsAsync(IFolder folder, CommonDataStore dataStore, IAccount account, IEnumerable<uint> serverUids, IList<IUidData> localMessages,
                                                                          CancellationToken cancellationToken)
        {
            // Only UIDs present both on the server and locally are compared, and Intersect also
            // removes duplicates. They are fetched with flags only, in batches of ten times
            // SyncMessageUnit (a unit of 50 gives 500 UIDs per batch), and fetch errors are
            // ignored here. Each batch records the local entries of summaries the server marks
            // removed and starts a task that applies the batch's flags; the removed entries are
            // returned for the caller to delete. A stream error faults the source task and
            // surfaces from Task.WhenAll.
            var deletionFlaggedMessageIds = new List<IUidData>();

            // ファイル取得に成功したuid と現在の最新のuidを比較して、交差するuidをを持つメールを調べる
            // サーバに存在するメールに対してフラグ同期
            var localUids = localMessages.Select(arg => (uint) arg.Uid);
            var intersectUids = serverUids.Intersect(localUids);

            var source = new TaskCompletionSource<bool>();

            var tasks = new List<Task>();

            var unit = AccountBehaviorResolver.Resolve(account).SyncActionBehavior.SyncMessageUnit;

            Fetch(account, folder, intersectUids.ToList(), MESSAGE_SUMMARY_ITEMS_FLAGS, unit * 10, arg => { }, cancellationToken)
                .Subscribe(
                    (comparisonSummaries) =>
                    {
                        var comparisionSummariesList = comparisonSummaries.ToList();
                        // The local entry is found by Uid; since only intersecting UIDs were
                        // fetched, every removed summary has a local counterpart.
                        deletionFlaggedMessageIds.AddRange(
                            comparisionSummariesList.Where(arg => arg.IsRemoved)
                                .Select(summary =>
                                    localMessages.FirstOrDefault(message =>
                                        message.Uid == summary.Uid)));

                        // await async 状態へすぐに移行させる用のタスク
                        var task = Task.Run(() =>
                        {
                            return TaskUtil.SetStopwatchAsync("ImapService", nameof(UpdateMessagesFromServerAsync) + "()", UpdateMessagesFromServerAsync(dataStore, account, comparisionSummariesList, localMessages));
                        });

                        tasks.Add(task);
                    },
                    error => { source.SetException(error); },
                    () => { source.SetResult(true); });

            tasks.Add(source.Task);

            await Task.WhenAll(tasks);

            return deletionFlaggedMessageIds;
        }

        /// <summary>
        /// Deletes the period's local entries that the server search no longer returns, together
        /// with removed-flagged entries that have a UID. Entries with a Uid of 0 or below are never
        /// deleted here.
        /// </summary>
        internal virtual async Task DeleteLocalMessages(CommonDataStore dataStore, IAccount account, IEnumerable<IUidData> deletionFlaggedMessageIds, IEnumerable<uint> serverUids, IEnumerable<IUidData> localMessages)
        {
            var serverUidsSet = new HashSet<uint>(serverUids);

            var localDeleteUidDatas = localMessages.Where(arg => arg.Uid > 0).Where(arg => !serverUidsSet.Contains((uint)arg.Uid));

            var deleteUidDatas = deletionFlaggedMessageIds.Where(arg => arg.Uid > 0).Concat(localDeleteUidDatas);

            await DeleteMessagesFromServerAsync(dataStore, account, deleteUidDatas.ToList());
        }

        /// <summary>
        /// Builds NOT(delivered before periodAfterRequest OR delivered after periodBeforeRequest),
        /// i.e. messages delivered from the first date through the second. The first argument feeds
        /// DeliveredBefore and the second feeds DeliveredAfter: for a span from day 1 to day 10,
        /// messages before day 1 or after day 10 are excluded.
        /// </summary>
        internal virtual IEnumerable<uint> SearchServerMessage(IFolder folder, IAccount account, IBelriVoImapFactory factory, DateTime periodAfterRequest, DateTime periodBeforeRequest, CancellationToken cancellationToken)
        {
            var deliveredBefore = factory.GetSearchQueryFactory().DeliveredBefore(periodAfterRequest);
            var deliveredAfter = factory.GetSearchQueryFactory().DeliveredAfter(periodBeforeRequest);

            var searchQuery = factory.GetSearchQueryFactory().Not(factory.GetSearchQueryFactory().Or(deliveredBefore, deliveredAfter));

            return Search(this, account, folder, searchQuery, cancellationToken);
        }

        /// <summary>
        ///     可能な範囲で古いメールを同期
        /// </summary>
        /// <param name="folder">対象のフォルダ</param>
        /// <param name="account">対象のアカウント</param>
        /// <param name="factory">IMAP関連のインスタンスファクトリ</param>
        /// <param name="periodAfterRequest">デフォルト取得開始日時</param>
        /// <param name="periodBeforeRequest">今回取得開始日時</param>
        /// <returns>取得したUidデータリスト</returns>
        internal virtual Tuple<IEnumerable<uint>, DateTime> SearchOlderMessages(
            IFolder folder,
            IAccount account,
            IBelriVoImapFactory factory,
            IProtocolSyncActionBehavior syncBehavior,
            DateTime periodAfterRequest,
            DateTime periodBeforeRequest,
            CancellationToken cancellationToken)
        {
            // Widens the span backwards until the server returns something. Each empty result
            // moves periodAfter back by FetchMessagesPeriodDays times a growing counter: with 7
            // days the steps are 7, 14, 21, so the start ends up 7, 21, 42 days before the
            // request. When the start reaches the threshold date, it is set to that date and the
            // loop stops without searching there, returning an empty list.
            List<uint> serverUids;

            var periodAfter = periodAfterRequest;
            var day = 1;

            do
            {
                serverUids = SearchServerMessage(folder, account, factory, periodAfter, periodBeforeRequest, cancellationToken)
                    .ToList();

                if (!serverUids.Any())
                {
                    var subtractDay = syncBehavior.FetchMessagesPeriodDays * day;
                    var subtractTicks = new TimeSpan(subtractDay, 0, 0, 0).Ticks;
                    // Checked in ticks before AddDays, because AddDays throws
                    // ArgumentOutOfRangeException when the result would fall below
                    // DateTime.MinValue; in that case the start is clamped to the threshold date.
                    if (periodAfter.Ticks - subtractTicks < DateTime.MinValue.Ticks)
                    {
                        periodAfter = syncBehavior.FetchOldMessagesThresholdDate;
                        break;
                    }

                    periodAfter = periodAfter.AddDays(-subtractDay);
                    day++;

                    if (periodAfter <= syncBehavior.FetchOldMessagesThresholdDate)
                    {
                        periodAfter = syncBehavior.FetchOldMessagesThresholdDate;
                        break;
                    }
                }
            } while (!serverUids.Any());

            return new Tuple<IEnumerable<uint>, DateTime>(serverUids, periodAfter);
        }

        /// <summary>
        ///     可能な範囲で新しいメールを同期
        /// </summary>
        /// <param name="folder">対象のフォルダ</param>
        /// <param name="account">対象のアカウント</param>
        /// <param name="factory">IMAP関連のインスタンスファクトリ</param>
        /// <param name="initialPeriodAfterRequest">デフォルト取得開始日時</param>
        /// <param name="periodAfterRequest">今回取得開始日時</param>
        /// <param name="periodBeforeRequest">今回取得終了日時</param>
        /// <returns>取得したUidデータリスト</returns>
        internal virtual Tuple<IEnumerable<uint>, DateTime> SearchNewerMessages(IFolder folder, IAccount account, IBelriVoImapFactory factory,
                                                                                IProtocolSyncActionBehavior syncBehavior, IEnumerable<uint> serverUids, DateTime initialPeriodAfterRequest, DateTime periodAfterRequest,
                                                                                DateTime periodBeforeRequest, CancellationToken cancellationToken)
        {
            // Narrows the start forward one day at a time while more than FetchMessagesNum UIDs
            // are found and the start is still earlier than the requested one. Example: 250 UIDs
            // with FetchMessagesNum 100 repeat the search one day later each time until 100 or
            // fewer remain or the requested start is reached; each step is a new search on its own
            // connection.
            var periodAfter = periodAfterRequest;
            var serverUidsAll = serverUids;
            while (periodAfter < initialPeriodAfterRequest &&
                   serverUidsAll.Count() > syncBehavior.FetchMessagesNum)
            {
                periodAfter = periodAfter.AddDays(1);
                serverUidsAll = SearchServerMessage(folder, account, factory, periodAfter, periodBeforeRequest,
                    cancellationToken);
            }

            return new Tuple<IEnumerable<uint>, DateTime>(serverUidsAll, periodAfter);
        }

        /// <summary>
        /// Combines the two searches: widen backwards until something is found, then narrow forward
        /// if that found too much, never past the requested start. When the first search at the
        /// requested start already finds messages, the narrowing loop does not run.
        /// </summary>
        internal virtual Tuple<IEnumerable<uint>, DateTime> DetermineOldMessageSyncPeriod(IFolder folder, IAccount account, IBelriVoImapFactory factory,
                                                                                          IProtocolSyncActionBehavior syncBehavior, DateTime periodAfterRequest, DateTime periodBeforeRequest,
                                                                                          CancellationToken cancellationToken)
        {
            var olderResult = SearchOlderMessages(folder, account, factory, syncBehavior, periodAfterRequest,
                periodBeforeRequest, cancellationToken);

            var serverUids = olderResult.Item1;
            var periodAfter = olderResult.Item2;

            var newerResult = SearchNewerMessages(folder, account, factory, syncBehavior, serverUids,
                periodAfterRequest, periodAfter, periodBeforeRequest, cancellationToken);

            serverUids = newerResult.Item1;
            periodAfter = newerResult.Item2;

            return new Tuple<IEnumerable<uint>, DateTime>(serverUids, periodAfter);
        }

        /// <summary>
        ///     Synchronization of local mail
        /// </summary>
        /// <param name="notification">プロトコル通知機能のインスタンス</param>
        /// <param name="dataStore">データストア</param>
        /// <param name="account">対象のアカウント</param>
        /// <param name="folder">対象のフォルダ</param>
        /// <param name="binaryAfterRequest">Start date and time (UnixTime milliseconds)</param>
        /// <param name="binaryBeforeRequest">End date and time (UnixTime milliseconds)</param>
        /// <param name="cancellationToken">Cancel Token</param>
        // This process is 1) message synchronization of the inbox in a conventional request (inbox polling), 2) synchronization of the inbox in the refresh request,
        // 3) cleaning of non-existent mail when receiving all the attachments, 4) reception of all the headers is executed.
        internal virtual async Task GetMessagesAsync(IProtocolNotification notification, CommonDataStore dataStore, IAccount account, IFolder folder, long binaryAfterRequest, long binaryBeforeRequest,
                                                     CancellationToken cancellationToken)
        {
            // The bounds are DateTime binary values read with DateTime.FromBinary and truncated to
            // their dates. A start after the end returns without doing anything; equal dates move
            // the start one day back, giving at least a one-day span.
            var periodAfterRequest = DateTime.FromBinary(binaryAfterRequest).Date;
            var periodBeforeRequest = DateTime.FromBinary(binaryBeforeRequest).Date;

            if (DateTime.Compare(periodAfterRequest, periodBeforeRequest) > 0)
            {
                return;
            }
            
            if (DateTime.Compare(periodAfterRequest, periodBeforeRequest) == 0)
            {
                periodAfterRequest = periodAfterRequest.AddDays(-1);
            }

            // Local records are read up to the last millisecond of the day before the end date,
            // while the server searches below run through the end date itself.
            var yesterdayDate = periodBeforeRequest.Date.AddDays(-1);
            var deliveredBeforeDate = new DateTime(yesterdayDate.Year, yesterdayDate.Month, yesterdayDate.Day, 23, 59, 59, 999);

            var syncBehavior = AccountBehaviorResolver.Resolve(account).SyncActionBehavior;

            var determineResult = DetermineOldMessageSyncPeriod(folder, account, Factory, syncBehavior, periodAfterRequest, periodBeforeRequest, cancellationToken);

            // Reports the start date finally chosen, always under SessionType.RECEIVE_OLD_MESSAGE
            // whichever session is running.
            notification.OnOldMessageSyncPeriodDetermined(account, SessionType.RECEIVE_OLD_MESSAGE, folder, determineResult.Item2);

            // Entries with a Uid of 0 or below are dropped, so local-only records are neither
            // flag-synced, deleted, nor used to skip fetched UIDs.
            var localUidDatasInPeriod = (await dataStore.GetUidListInFolderAsync(folder.FolderId, DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(determineResult.Item2), DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(deliveredBeforeDate))).Where(arg => arg.Uid > 0).ToList();
            var localUidsInPeriodSet = new HashSet<uint>(localUidDatasInPeriod.Select(arg => (uint) arg.Uid));

            // Flags are reconciled for the UIDs found in the chosen span; a fresh search over that
            // span then gives the UID list that local deletion is checked against.
            var deletionFlaggedMessageIds = await UpdateLocalMessageFlagsAsync(folder, dataStore, account, determineResult.Item1, localUidDatasInPeriod, cancellationToken);

            var serverUids = SearchServerMessage(folder, account, Factory, determineResult.Item2, periodBeforeRequest, cancellationToken);

            await DeleteLocalMessages(dataStore, account, deletionFlaggedMessageIds, serverUids, localUidDatasInPeriod);

            // Fetch errors here add broken placeholder messages without notifying anyone, since
            // trigger, type and notification are all null.
            var onError = OnErrorAction(dataStore, account, folder, null, null, null);

            var source = new TaskCompletionSource<bool>();
            var taskList = new List<Task>();

            var unit = AccountBehaviorResolver.Resolve(account).SyncActionBehavior.SyncMessageUnit;

            // Headers of all UIDs in the span are fetched in batches of SyncMessageUnit. Summaries
            // the server marks removed and UIDs already held locally are skipped, and each batch's
            // new messages are stored on a thread-pool task.
            Fetch(account, folder, determineResult.Item1.ToList(), MESSAGE_SUMMARY_ITEMS_HEADER, unit, onError, cancellationToken)
                .Subscribe(
                    (summaries) =>
                    {
                        var addedMessages = summaries
                            .Where(arg => !arg.IsRemoved && !localUidsInPeriodSet.Contains((uint) arg.Uid))
                            .Select(arg => ConvertMessageSummary(arg, dataStore, account, folder)).ToList();

                        taskList.Add(Task.Run(() => dataStore.AddMessageRx(account, addedMessages, false).ToEnumerable().Select(arg => arg.MessageId).ToList()));
                    },
                    error => { source.SetException(error); },
                    () => { source.SetResult(true); });

            // Waits synchronously through TaskUtil.GetResult for the fetch stream to finish before
            // the storing tasks are awaited.
            TaskUtil.GetResult(() => source.Task);

            await Task.WhenAll(taskList);
        }

        /// <summary>
        /// Fetches the headers of messages that appeared on the server since SyncPeriod(trigger)
        /// days ago and are not yet known locally.
        /// </summary>
        internal virtual async Task FetchNewMessagesAsync(IProtocolNotification notification, CommonDataStore dataStore,
                                                          SessionType type, IAccount account, IFolder folder, CancellationToken cancellationToken)
        {
            var trigger = Trigger ?? TriggerType.SCHEDULED;

            var binaryAfter = DateTime.Now.AddDays(-AccountBehaviorResolver.Resolve(account).SyncActionBehavior.SyncPeriod(trigger));
            // The local list reaches one day further back than the server search, so a stored
            // message near the window start still counts as known. Example: with a SyncPeriod of
            // 3, the server is searched from 3 days ago and local records from 4 days ago.
            var deliveredAfter = DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(binaryAfter.AddDays(-1));

            var localUidDatas = (await dataStore.GetUidListInFolderAsync(folder.FolderId, deliveredAfter, long.MaxValue)).Where(arg => arg.Uid > 0);

            var localUidsSet = new HashSet<uint>(localUidDatas.Select(arg => (uint) arg.Uid));

            var serverUids = Search(this, account, folder, Factory.GetSearchQueryFactory().DeliveredAfter(binaryAfter), cancellationToken);

            // A mail moved or deleted out of this folder whose operation has not reached the server yet is gone from the local
            // list but still in the server's folder: it is not new. The queue is read after the local list, so that it holds the
            // operation of every move or delete that the local list already shows.
            foreach (var operation in await new SyncOperationService().GetAllSyncOperationsAsync(account) ?? new List<ISyncOperation>())
            {
                // For other operation types the null-conditional access yields null, which never
                // equals a FolderId, so only moves out of this folder and deletes in it add their
                // UIDs.
                if ((operation as MoveMessageOperation)?.SrcFolderId == folder.FolderId || (operation as DeleteMessageOperation)?.FolderId == folder.FolderId)
                {
                    localUidsSet.UnionWith(((BaseOperation)operation).GetUintUids().Select(arg => arg.Uid));
                }
            }

            // New UIDs are distinct, absent locally and sorted highest first; since IMAP UIDs grow
            // with arrival within a folder, the newest messages come first.
            var addedUids = serverUids.Distinct().Where(arg => !localUidsSet.Contains(arg)).OrderByDescending(arg => arg).ToList();

            var unit = AccountBehaviorResolver.Resolve(account).SyncActionBehavior.SyncMessageUnit;
            // Any trigger other than the enum's default value fetches at most one unit of the
            // newest messages now and, if more are waiting, raises OnRequestCheckNewMessage for
            // another pass. Example: with a unit of 50 and 120 new UIDs, the 50 highest are
            // fetched and the request is raised. The default trigger fetches all new UIDs at once.
            if (trigger != default(TriggerType))
            {
                // 定期ループの場合は最新メールの取得を優先して行うためにaddedUidsを分ける
                var latestUids = addedUids.Take(unit);

                await TaskUtil.SetStopwatchAsync("ImapService", nameof(AddMessagesFromServerAsync) + "()", AddMessagesFromServerAsync(notification, dataStore, type, account, folder, latestUids, unit, cancellationToken));

                // すでにあるメールの再チェックの要求
                if (addedUids.Count() > unit)
                {
                    notification.OnRequestCheckNewMessage(account, new IFolder[] { folder }, trigger);
                }
            }
            // 新規追加MSGチェック処理
            else
            {
                await TaskUtil.SetStopwatchAsync("ImapService", nameof(AddMessagesFromServerAsync) + "()", AddMessagesFromServerAsync(notification, dataStore, type, account, folder, addedUids, unit, cancellationToken));
            }
        }

        /// <summary>
        /// Runs each stored message through the distribution rules and groups the messages by
        /// target folder: DETAIL_OK with a folder selects that folder, any other result keeps the
        /// source folder. Messages are moved only when the source is Inbox or Sent and the target
        /// is UserMade; in every other case the group is returned as it is and reported under
        /// targetFolder. Returns the messages as they stand afterwards, which the caller uses to
        /// collect folder ids.
        /// </summary>
        internal virtual async Task<IList<IMessage>> DistributeMessagesAsync(IProtocolNotification notification, SessionType type, CommonDataStore dataStore, IAccount account,
                                                                             IFolder folder, IList<IMessage> messages)
        {
            var result = new List<IMessage>();

            var messageToDistribute = new List<(long, IMessage)>();
            foreach (var message in messages)
            {
                var distributionResult = await TaskUtil.SetStopwatchAsync("ImapService", nameof(dataStore.DistributeMessageAsync), dataStore.DistributeMessageAsync(message));

                if (distributionResult.DistributionResult == DistributionResultType.DETAIL_OK
                    && distributionResult.Folder != null)
                {
                    messageToDistribute.Add((distributionResult.Folder.FolderId, message));
                }
                else
                {
                    messageToDistribute.Add((folder.FolderId, message));
                }
            }
            

            var distributionGroup = messageToDistribute.GroupBy(t => t.Item1, t => t.Item2);

            foreach (var group in distributionGroup)
            {
                var messageIds = group.Select(m => m.MessageId);
                // A target id the store cannot resolve falls back to the source folder.
                var distributionFolder = await dataStore.GetFolderAsync(group.Key);
                
                var targetFolder = distributionFolder ?? folder;
                var targetMessages = group.ToList();

                var trigger = Trigger ?? TriggerType.SCHEDULED;
                if (folder.FolderType == FolderType.Inbox || folder.FolderType == FolderType.Sent)
                {
                    if (targetFolder.FolderType == FolderType.UserMade)
                    {
                        var moveMessages = await TaskUtil.SetStopwatchAsync("ImapService", nameof(dataStore.MoveMessageAsync) + "()", dataStore.MoveMessageAsync(account, targetMessages, targetFolder, true, ClearUidFlag.NotClear, null));
                        // If nothing could be moved, the whole group stays in the source folder
                        // and is reported there. If only part moved, the unmoved messages are
                        // reported in the source folder, messageIds is narrowed to the moved ones,
                        // and those are reported in the target folder below.
                        if (!moveMessages.Any())
                        {
                            targetFolder = folder;
                            result.AddRange(targetMessages);
                        }
                        else
                        {
                            if (moveMessages.Count != group.Count())
                            {
                                messageIds = moveMessages.Select(arg => arg.MessageId);
                                var nonMoveMessages = targetMessages.Where(arg => !messageIds.Contains(arg.MessageId)).ToList();
                                notification.OnNewMessages(account, type, folder, nonMoveMessages.Select(m => m.MessageId).ToList(), trigger);
                                result.AddRange(moveMessages);
                                result.AddRange(nonMoveMessages);
                            }
                            else
                            {
                                result.AddRange(moveMessages);
                            }
                        }

                        notification.OnNewMessages(account, type, targetFolder, messageIds.ToList(), trigger);
                        // Skips the shared path below, so a group handled here is not reported a
                        // second time.
                        continue;
                    }
                }
                
                result.AddRange(targetMessages);
                notification.OnNewMessages(account, type, targetFolder, messageIds.ToList(), trigger);
            }

            return result;
        }

        /// <summary>
        /// Stores the headers of the given UIDs as new messages and then asks for their body
        /// structures. Each fetched batch, with removed summaries dropped and empty batches
        /// skipped, is added to the store, distributed and recorded on a thread-pool task; these
        /// tasks can run at the same time, hence the lock on syncFolderIds. Once the stream and
        /// tasks finish, OnRequestBodyStructure is raised once for each folder that received
        /// messages and still exists. An empty UID list returns at once.
        /// </summary>
        internal async Task AddMessagesFromServerAsync(IProtocolNotification notification, CommonDataStore dataStore,
                                                       SessionType type, IAccount account, IFolder folder, IEnumerable<uint> addedUids, int unit, CancellationToken cancellationToken)
        {
            var trigger = Trigger ?? TriggerType.SCHEDULED;

            var uids = addedUids.ToList();

            if (!uids.Any())
            {
                return;
            }

            // With trigger, type and notification supplied, fetch errors add broken placeholders
            // and announce them through OnNewMessages.
            var onError = OnErrorAction(dataStore, account, folder, trigger, type, notification);

            var syncFolderIds = new HashSet<long>();
            var taskList = new List<Task>();
            var source = new TaskCompletionSource<bool>();

            Fetch(account, folder, uids, MESSAGE_SUMMARY_ITEMS_HEADER, unit,
                    onError, cancellationToken)
                .Subscribe(
                    (addedSummaries) =>
                    {
                        var addedMessages = addedSummaries.Where(arg => arg.IsRemoved == false)
                            .Select(arg => ConvertMessageSummary(arg, dataStore, account, folder))
                            .ToList();

                        if (!addedMessages.Any())
                        {
                            return;
                        }

                        var task = Task.Run(() =>
                        {
                            var messages = dataStore.AddMessageRx(account, addedMessages, false).ToEnumerable().ToList();

                            if (!messages.Any())
                            {
                                return;
                            }

#pragma warning disable AsyncFixer02 // Long running or blocking operations under an async method
                            // Distribution is waited for synchronously inside the thread-pool
                            // task, so a batch's folder ids are known before its task ends.
                            var distributedMessages = TaskUtil.GetResult(() => DistributeMessagesAsync(notification, type, dataStore, account, folder, messages));
#pragma warning restore AsyncFixer02 // Long running or blocking operations under an async method

                            lock (syncFolderIds)
                            {
                                syncFolderIds.UnionWith(distributedMessages.Select(message => message.FolderId));
                            }
                        });

                        taskList.Add(task);
                    },
                    error => { source.SetException(error); },
                    () => { source.SetResult(true); });

            taskList.Add(source.Task);

            await Task.WhenAll(taskList);

            foreach (var id in syncFolderIds)
            {
                var syncFolder = await dataStore.GetFolderAsync(id);
                if (syncFolder != null)
                {
                    notification.OnRequestBodyStructure(account, type, syncFolder, trigger);
                }
            }
        }

        /// <summary>
        /// Turns a header summary into a local message for the given folder. A missing InternalDate
        /// becomes default(DateTimeOffset) before conversion to Unix milliseconds. References are
        /// stored with a leading space, so "&lt;a@x&gt;" becomes " &lt;a@x&gt;" and null becomes a
        /// lone space. To, Cc, Bcc and attachments are added only when present, attachments through
        /// ConvertAttachment. The kind follows the folder type: Drafts gives DRAFT, Sent gives
        /// SENT, anything else RECEIVED.
        /// </summary>
        public virtual IMessage ConvertMessageSummary(IBelriVoMessageSummary summary, CommonDataStore dataStore, IAccount account, IFolder folder)
        {
            var builder = dataStore.GetMessageBuilder(account)
                .FolderId(folder.FolderId)
                .Date(DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(summary.InternalDate.GetValueOrDefault().UtcDateTime))
                .Subject(summary.Subject)
                .From(summary.From)
                .ReplyTo(summary.ReplyTo)
                .Flag(summary.Flag)
                .Read(summary.Read)
                .Uid(summary.Uid)
                .HeaderMessageId(summary.HeaderMessageId)
                .HeaderInReplyTo(summary.HeaderInReplyTo)
                .HeaderReferences($"{' '}{summary.HeaderReferences}")
                .ContentType(summary.ContentType)
                .Status(summary.Status);

            if (summary.To != null)
            {
                foreach (var address in summary.To)
                {
                    builder.AddTo(address);
                }
            }

            if (summary.Cc != null)
            {
                foreach (var address in summary.Cc)
                {
                    builder.AddCc(address);
                }
            }

            if (summary.Bcc != null)
            {
                foreach (var address in summary.Bcc)
                {
                    builder.AddBcc(address);
                }
            }

            if (summary.Attachments != null)
            {
                foreach (var attachment in summary.Attachments)
                {
                    builder.AddAttachment(ConvertAttachment(attachment, dataStore, account));
                }
            }

            switch (folder.FolderType)
            {
                case FolderType.Drafts:
                    builder.MessageKind(MessageKind.DRAFT);
                    break;
                case FolderType.Sent:
                    builder.MessageKind(MessageKind.SENT);
                    break;
                default:
                    builder.MessageKind(MessageKind.RECEIVED);
                    break;
            }

            return builder.Build();
        }

        /// <summary>
        /// Builds the per-message error callback passed to Fetch; each error is first turned into a
        /// stored placeholder by HandleImapFetchError and then passed to ReportErrorMessage.
        /// </summary>
        internal virtual Action<ImapFetchError> OnErrorAction(CommonDataStore dataStore, IAccount account, IFolder folder, TriggerType? trigger, SessionType? type, IProtocolNotification notification)
        {
            return (arg) =>
            {
                HandleImapFetchError(dataStore, account, folder, arg, trigger, type, notification);
                ReportErrorMessage(arg);
            };
        }

        /// <summary>
        /// Placeholder for a message whose fetch failed: dated now, with its subject taken from
        /// AppCoreResources.ProtocolBrokenMessage, and marked as body received, body structure
        /// received and broken, so this class's body fetch, which skips received bodies, leaves it
        /// alone. A UID of 0 gives null and nothing is stored.
        /// </summary>
        internal static IMessage CreateBrokenMessage(CommonDataStore dataStore, IAccount account, IFolder folder, ImapFetchError error)
        {
            if (error.Uid > 0)
            {
                var builder = dataStore.GetMessageBuilder(account)
                    .FolderId(folder.FolderId)
                    .Date(DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(DateTime.Now))
                    .IsBodyReceived(true)
                    .IsBodyStructureReceived(true)
                    .IsBodyBroken(true)
                    .Subject(AppCoreResources.ProtocolBrokenMessage)
                    .Uid(error.Uid);

                switch (folder.FolderType)
                {
                    case FolderType.Drafts:
                        builder.MessageKind(MessageKind.DRAFT);
                        break;
                    case FolderType.Sent:
                        builder.MessageKind(MessageKind.SENT);
                        break;
                    default:
                        builder.MessageKind(MessageKind.RECEIVED);
                        break;
                }

                return builder.Build();
            }

            return null;
        }

        /// <summary>
        /// Stores the placeholder by blocking on a thread-pool task's Result, so a store failure
        /// surfaces here wrapped in an AggregateException. OnNewMessages is raised only when
        /// notification, type and trigger are all supplied and the store returned at least one id.
        /// </summary>
        internal static void HandleImapFetchError(CommonDataStore dataStore, IAccount account, IFolder folder, ImapFetchError error, TriggerType? trigger, SessionType? type, IProtocolNotification notification)
        {
            var message = CreateBrokenMessage(dataStore, account, folder, error);

            if (message == null)
            {
                return;
            }

            var newMessages = Task.Run(() => dataStore.AddMessageRx(account, new[]
                {
                    message
                }, false).ToEnumerable().Select(arg => arg.MessageId).ToList())
                .Result;

            if (newMessages.Any() && notification != null && type != null && trigger != null)
            {
                notification.OnNewMessages(account, type.Value, folder, newMessages, trigger.Value);
            }
        }

        private void ReportErrorMessage(ImapFetchError error)
        {
        }
        #endregion
    }
}

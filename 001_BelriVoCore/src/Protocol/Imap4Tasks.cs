/*
 * Builds the IMAP/SMTP protocol tasks for an account and runs each one through a platform service
 * resolved from the dependency container. Most task constructors reject accounts whose protocol
 * type is not IMAP_SMTP and then subscribe a notification object. Several tasks first ask
 * Imap4TaskUtility whether sending and receiving is allowed, and report a session result instead
 * of running when it is not. The notification classes chain follow-up work: a request for body
 * structure queues a body-structure fetch, and a received body structure queues an all-parts fetch
 * unless the settings say to receive headers only. After a successful send,
 * SendMessageNotification marks the message as sent, updates the message it replied to or
 * forwarded, and files it into a distributed folder or the Sent folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using BelriVo.Core.Common.Behavior;
using BelriVo.Core.Common.Config;
using BelriVo.Core.Common.DataStore;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Resources;
using BelriVo.Core.Utility;
using Unity;

namespace BelriVo.Core.Protocol
{
    /// <summary>
    /// Factory for IMAP tasks: each method only constructs a task with its default notification,
    /// and running the task is left to the caller.
    /// </summary>
    public class Imap4Tasks :IProtocolTaskLists
    {
        /// <summary>
        /// New-message checks use CheckNewMessageNotification, so a check can go on to queue
        /// body-structure and all-parts fetches.
        /// </summary>
        public ProtocolTask ReceiveNewMessage(IAccount account, IList<IFolder> folders, TriggerType trigger) =>
            new CheckNewMessageTask(account, folders, trigger );

        public ProtocolTask ReceiveOldMessage(IAccount account, IList<IFolder> folders, DateTime periodStartRequest, DateTime periodEndRequest, TriggerType trigger) =>
            new CheckOldMessageTask(account, folders, periodStartRequest, periodEndRequest, trigger);

        public ProtocolTask ServerToClient(IAccount account, IList<IFolder> folders, TriggerType trigger) =>
            new ServerToClientTask(account, folders, trigger);

        public ProtocolTask SyncFolder(IAccount account, TriggerType trigger) =>
            new FolderSyncTask(account, trigger);

        /// <summary>
        /// Automatic receive is not offered for this protocol; callers get NotSupportedException.
        /// </summary>
        public ProtocolTask AutoReceive(IAccount account, AutoReceiveParams param, TriggerType trigger)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The priority is passed by name so the constructor's interruptible default of true stays
        /// in place.
        /// </summary>
        public ProtocolTask ReceiveAttachment(IAccount account, ReceiveAttachmentParams param, TriggerType trigger, ProtocolTaskPriority? priority)
            => new ReceiveAttachmentTask(account, param, trigger, priority: priority);

        public ProtocolTask GetMessageBody(IAccount account, IFolder folder, long messageId, TriggerType trigger,
            ProtocolTaskPriority? priority)
            => new GetMessageBodyTask(account, folder, messageId, trigger, priority);

        public ProtocolTask FetchAllParts(IAccount account, IFolder folder, TriggerType trigger) => new FetchAllPartsTask(account, folder, trigger);

        public ProtocolTask FetchBodyStructure(IAccount account, ReceiveBodyStructureParams param, TriggerType trigger, ProtocolTaskPriority? priority)
            => new FetchBodyStructureTask(account, param, trigger, priority);

        public ProtocolTask ClientToServer(IAccount account, TriggerType trigger) => new ClientToServerTask(account, trigger);

        /// <summary>
        /// The task built here gets a SendMessageNotification bound to the same message id, which
        /// files the message after a successful send.
        /// </summary>
        public ProtocolTask SendMessage(IAccount account, long messageId, TriggerType trigger, ProtocolTaskPriority? priority) => new SendMessageTask(account, messageId, trigger, priority);

        /// <summary>
        /// Virtual so a derived task list can support junk reporting; here it always throws.
        /// </summary>
        public virtual ProtocolTask ReportJunkMessages(IAccount account, long[] messageIds, TriggerType trigger)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Notification for new-message and server-to-client sessions, turning session requests
        /// into queued body-structure, all-parts and new-message tasks.
        /// </summary>
        internal class CheckNewMessageNotification : DefaultProtocolNotification
        {
            /// <summary>
            /// Data store used only to read settings; the parameterless constructor creates its
            /// own, and the other one takes one from the caller.
            /// </summary>
            internal CommonDataStore _store { get; }

            internal CheckNewMessageNotification()
            {
                _store = new CommonDataStore();
            }

            internal CheckNewMessageNotification(CommonDataStore store)
            {
                _store = store;
            }

            /// <summary>
            /// The base handler runs first, then a body-structure fetch for the same folder is
            /// queued with the same trigger.
            /// </summary>
            public override void OnRequestBodyStructure(IAccount account, SessionType sessionType, IFolder folder,
                TriggerType trigger)
            {
                base.OnRequestBodyStructure(account, sessionType, folder, trigger);

                // Only the folder is set; the other parameter members stay at their defaults.
                var param = new ReceiveBodyStructureParams { Folder = folder};
                ProtocolTaskManager.FetchBodyStructure(account, param, null, trigger);
            }

            public override void OnRequestAllParts(IAccount account, SessionType sessionType, IFolder folder, TriggerType trigger)
            {
                base.OnRequestAllParts(account, sessionType, folder, trigger);
                // Settings are read synchronously through TaskUtil.GetResult; when
                // IsReceiveOnlyHeader is set, no all-parts fetch is queued and only headers are
                // kept.
                if (TaskUtil.GetResult(() => _store.GetSettingsDataAsync()).IsReceiveOnlyHeader) return;
                ProtocolTaskManager.FetchAllParts(account, folder, trigger);
            }

            public override void OnRequestCheckNewMessage(IAccount account, IList<IFolder> folders, TriggerType trigger)
            {
                base.OnRequestCheckNewMessage(account, folders, trigger);
                // A server request for a new check is turned into another ReceiveNewMessage task
                // for the same folders, passing null for the argument in third place.
                ProtocolTaskManager.ReceiveNewMessage(account, folders, null , trigger);
            }
        }

        /// <summary>
        /// Notification for old-message sessions; unlike the new-message notification it reacts
        /// only to body-structure requests and does not queue an all-parts fetch itself.
        /// </summary>
        internal class CheckOldMessageNotification : DefaultProtocolNotification
        {
            internal CommonDataStore _store { get; }

            internal CheckOldMessageNotification()
            {
                _store = new CommonDataStore();
            }

            internal CheckOldMessageNotification(CommonDataStore store)
            {
                _store = store;
            }

            /// <summary>
            /// Only forwards to the base handler; the determined period start is not stored here.
            /// </summary>
            public override void OnOldMessageSyncPeriodDetermined(IAccount account, SessionType sessionType, IFolder folder, DateTime determinedPeriodStart)
            {
                base.OnOldMessageSyncPeriodDetermined(account, sessionType, folder, determinedPeriodStart);
            }

            public override void OnRequestBodyStructure(IAccount account, SessionType sessionType, IFolder folder,
                TriggerType trigger)
            {
                base.OnRequestBodyStructure(account, sessionType, folder, trigger);

                var param = new ReceiveBodyStructureParams { Folder = folder };
                ProtocolTaskManager.FetchBodyStructure(account, param, null, trigger);
            }
        }

        /// <summary>
        /// Notification for body-structure tasks: it re-queues body-structure fetches on request
        /// and, once a structure has arrived, moves on to fetching all parts.
        /// </summary>
        internal class FetchBodyStructureNotification : DefaultProtocolNotification
        {
            internal CommonDataStore _store { get; }

            /// <summary>
            /// Delegates to the store-taking constructor, so _store is never left unset.
            /// </summary>
            internal FetchBodyStructureNotification():
            this(new CommonDataStore())
            { }

            internal FetchBodyStructureNotification(CommonDataStore store)
            {
                _store = store;
            }

            public override void OnRequestBodyStructure(IAccount account, SessionType sessionType, IFolder folder, TriggerType trigger)
            {
                base.OnRequestBodyStructure(account, sessionType, folder, trigger);

                ReceiveBodyStructureParams param = new ReceiveBodyStructureParams { Folder = folder };
                ProtocolTaskManager.FetchBodyStructure(account, param, null, trigger);
            }

            /// <summary>
            /// Runs after a folder's body structure is stored and continues the chain with
            /// FetchAllParts unless the settings ask for headers only.
            /// </summary>
            public override void OnBodyStructureReceived(IAccount account, SessionType sessionType, IFolder folder, TriggerType trigger)
            {
                base.OnBodyStructureReceived(account, sessionType, folder, trigger);
                // When the setting is on, the chain stops here and no parts are fetched.
                if (TaskUtil.GetResult(() => _store.GetSettingsDataAsync()).IsReceiveOnlyHeader) return;

                ProtocolTaskManager.FetchAllParts(account, folder, trigger);
            }
        }

        /// <summary>
        /// Notification for all-parts tasks; when the server asks for more parts, it queues another
        /// FetchAllParts for the folder.
        /// </summary>
        internal class FetchAllPartNotification : DefaultProtocolNotification
        {
            internal CommonDataStore _store { get; }

            internal FetchAllPartNotification() : 
                this(new CommonDataStore())
            {
            }

            internal FetchAllPartNotification(CommonDataStore store)
            {
                _store = store;
            }


            public override void OnRequestAllParts(IAccount account, SessionType sessionType, IFolder folder, TriggerType trigger)
            {
                base.OnRequestAllParts(account, sessionType, folder, trigger);
                // Reads settings by blocking on the task's Result; the header-only setting stops
                // the re-queue.
                if (_store.GetSettingsDataAsync().Result.IsReceiveOnlyHeader) return;

                ProtocolTaskManager.FetchAllParts(account, folder, trigger);
            }
        }

        /// <summary>
        /// Implements IProtocolNotification directly, so every callback is written out; only
        /// OnSessionResult does any work.
        /// </summary>
        internal class SendMessageNotification : IProtocolNotification
        {
            /// <summary>
            /// Id of the message this notification files after sending, fixed when the notification
            /// is constructed.
            /// </summary>
            private long _messageId { get; }
            private CommonDataStore _dataStore { get; }

            /// <summary>
            /// Public constructor used by the task list; it creates its own data store.
            /// </summary>
            public SendMessageNotification(long messageId) :
                this(messageId, new CommonDataStore())
            {
            }

            internal SendMessageNotification(long messageId, CommonDataStore dataStore)
            {
                _messageId = messageId;
                _dataStore = dataStore;
            }

            public void OnSessionInterrupt(IAccount account, SessionType sessionType, TriggerType trigger)
            {
            }

            public void OnNewMessages(IAccount account, SessionType sessionType, IFolder folder,
                IList<long> messageIds, TriggerType trigger)
            {
            }

            public void OnOldMessageSyncPeriodDetermined(IAccount account, SessionType sessionType, IFolder folder,
                DateTime determinedPeriodStart)
            {
            }

            public void OnSessionProgress(IAccount account, SessionType sessionType, SessionProgress progress)
            {
            }

            public void OnSessionStart(IAccount account, SessionType sessionType, TriggerType trigger)
            {
            }
               
            public void OnBodyReceived(IAccount account, SessionType sessionType, IFolder folder, long messageId)
            {
            }

            /// <summary>
            /// Reacts only to SEND_MESSAGE sessions whose result is OK; failures and other session
            /// types leave the message where it is.
            /// </summary>
            public void OnSessionResult(IAccount account, SessionType sessionType, ISessionResult result, TriggerType trigger)
            {
                if (sessionType == SessionType.SEND_MESSAGE && result.ErrorCodes == ProtocolErrorCodes.OK)
                {
                    // The move runs on the thread pool, so this callback returns without waiting
                    // for the move to finish.
                    Task.Run(async () =>
                    {
                        await MoveToSentFolderAsync(account, _messageId);
                    });
               }
            }

            /// <summary>
            /// Post-send handling: stamps the message as SENT, updates the message it replied to or
            /// forwarded, then moves it to a distributed folder or the Sent folder. Virtual so the
            /// move can be replaced.
            /// </summary>
            internal virtual async Task MoveToSentFolderAsync(IAccount account, long messageId)
            {
                var folders = await _dataStore.GetFolderListAsync(account).ConfigureAwait(false);
                // Without a folder of type Sent nothing is changed at all, not even the sent
                // flags.
                var folder = folders.FirstOrDefault(arg => arg.FolderType == FolderType.Sent);
                if (folder == null) return;

                // Rx ToList gathers every message emitted for the id into one list, which the
                // await returns.
                var searchMessages = await _dataStore.GetMessageRx(new[] { messageId }).ToList().GetAwaiter();
                var messages = searchMessages.ToList();
                // A message already deleted from the store ends the work quietly.
                if (!messages.Any()) return;

                // One container per message records kind SENT, the current local time in Unix
                // milliseconds and error code OK.
                var containers = new List<ISentResultContainer>();
                foreach (var message in messages)
                {
                    var container = new SentResultContainerBuilder(account.AccountId, message.MessageId)
                        .MessageKind(MessageKind.SENT)
                        .Date(DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(System.DateTime.Now))
                        .SentErrorCode((int)ProtocolErrorCodes.OK)
                        .Build();
                    containers.Add(container);
                }

                // The sent flags are saved before any move, so they are in the store before the
                // message changes folders.
                await _dataStore.UpdateMessagesForSentResultAsync(account, containers).ConfigureAwait(false);

                // Only the first message is checked for a referenced message; ReferMessageId of 0
                // or less means it was neither a reply nor a forward.
                var operatedMessage = messages.FirstOrDefault();
                if (operatedMessage != null && operatedMessage.ReferMessageId > 0)
                {
                    await UpdateReferMessageAsync(account, operatedMessage).ConfigureAwait(false);

                }

                var moveToFolderList = new List<IMessage>();
                // Distribution rules are applied to the first message only, but the resulting
                // folder is used for every message in the list.
                var destinationFolder = await _dataStore.DistributeMessageAsync(messages.FirstOrDefault())
                    .ConfigureAwait(false);

                // The distributed folder is used only when distribution returns NoError and an
                // actual folder.
                if (destinationFolder.DistributionResult == DistributionResult.NoError && destinationFolder.Folder != null)
                {
                    // The list holds whatever the move call returns; an empty result counts as if
                    // no move was made.
                    moveToFolderList = (await _dataStore.MoveMessageAsync(account, messages, destinationFolder.Folder, true).ConfigureAwait(false)).ToList();
                }

                // Fallback: when distribution found no folder or moved nothing, the messages go to
                // the Sent folder found earlier. Example: a NoError result with a null folder
                // leaves the list empty, so the Sent folder is used.
                if (!moveToFolderList.Any())
                    await _dataStore.MoveMessageAsync(account, messages, folder, true).ConfigureAwait(false);
            }

            /// <summary>
            /// Marks the original message as replied or forwarded, based on the sent message's
            /// status.
            /// </summary>
            internal async Task UpdateReferMessageAsync(IAccount account, IMessage sentMessage)
            {
                // FirstOrDefaultAsync yields the first matching message or null when the original
                // has been removed.
                var result = await _dataStore.GetMessageRx(new List<long> {sentMessage.ReferMessageId})
                    .FirstOrDefaultAsync().GetAwaiter();

                if (result != null)
                {
                    var status = result.Status;

                    // REPLY is checked before FORWARD, so a sent message with both flags adds only
                    // REPLY. Example: original status READ plus sent REPLY|FORWARD gives
                    // READ|REPLY.
                    if (sentMessage.Status.HasFlag(MessageStatus.REPLY))
                    {
                        status |= MessageStatus.REPLY;
                    }
                    else if (sentMessage.Status.HasFlag(MessageStatus.FORWARD))
                    {
                        status |= MessageStatus.FORWARD;
                    }
                    else
                    {
                        // A sent message that is neither a reply nor a forward leaves the original
                        // untouched.
                        return;
                    }

                    // The flags container is keyed by the original's account, message and folder
                    // ids and carries its old status plus the new flag.
                    var flags = new FlagsContainerBuilder(result.AccountId, result.MessageId, result.FolderId)
                        .Status(status).Build();

                    await _dataStore.UpdateMessageFlagsRx(new List<IFlagsContainer> { flags });
                }
            }

            public void OnBodyStructureReceived(IAccount account, SessionType sessionType, IFolder folder, TriggerType trigger)
            {
            }

            public void OnRequestBodyStructure(IAccount account, SessionType sessionType, IFolder folder,
                TriggerType trigger)
            {
            }

            public void OnRequestAllParts(IAccount account, SessionType sessionType, IFolder folder, TriggerType trigger)
            {
            }

            public void OnRequestCheckNewMessage(IAccount account, IList<IFolder> folders, TriggerType trigger)
            {
            }
        }
        /// <summary>
        /// Base for every IMAP task here; the constructors choose the defaults for trigger,
        /// interruptibility and priority, and the helpers resolve the platform services.
        /// </summary>
        public abstract class ImapTask :ProtocolTask
        {
            /// <summary>
            /// Parameterless constructor that reaches the base without an account or session type.
            /// </summary>
            internal ImapTask()
            : base()
            {
            }

            /// <summary>
            /// Defaults to a UserOperation trigger and a task that is not interruptible.
            /// </summary>
            public ImapTask(IAccount account, SessionType sessionType) :
                base(account, sessionType, TriggerType.UserOperation, false)
            {
            }

            public ImapTask(IAccount account, SessionType sessionType, TriggerType trigger) :
                base(account, sessionType,trigger, false)
            {
            }

            public ImapTask(IAccount account, SessionType sessionType, TriggerType trigger, bool interruptible):
                base(account, sessionType, trigger, interruptible)
            {
            }

            /// <summary>
            /// A priority without an interruptible flag gives a task that is not interruptible.
            /// </summary>
            public ImapTask(IAccount account, SessionType sessionType, TriggerType trigger, ProtocolTaskPriority? priority)
                : base(account, sessionType, trigger, false, priority)
            {
            }

            public ImapTask(IAccount account, SessionType sessionType, TriggerType trigger, bool interruptible, ProtocolTaskPriority? priority)
                : base(account, sessionType, trigger, interruptible, priority)
            {
            }

            /// <summary>
            /// Each call resolves a fresh service from the container and copies this task's Trigger
            /// into it before use.
            /// </summary>
            protected IPlatformImapService NewImapService()
            {
                var service = DependencyManager.Instance.Container.Resolve<IPlatformImapService>();
                service.Trigger = Trigger;
                return service;
            }

            /// <summary>
            /// Unlike the IMAP helper, the SMTP service is returned without a trigger set.
            /// </summary>
            protected IPlatformSmtpService NewSmtpService() =>DependencyManager.Instance.Container.Resolve<IPlatformSmtpService>();
        }

        /// <summary>
        /// Checks the given folders for new messages; interruptible unless the caller says
        /// otherwise.
        /// </summary>
        internal class CheckNewMessageTask : ImapTask
        {
            internal IList<IFolder> Folders { get; }

            /// <summary>
            /// The caller's notification is subscribed, so other callers can replace the default
            /// chaining of follow-up fetches.
            /// </summary>
            internal CheckNewMessageTask(IAccount account, IList<IFolder> folders, TriggerType trigger, IProtocolNotification notification
                , bool interruptible = true) :
                base(account, SessionType.RECEIVE_NEW_MESSAGE, trigger,interruptible)
            {
                // Only IMAP_SMTP accounts are accepted; anything else throws ArgumentException
                // before any state is set.
                if (ProtocolType.IMAP_SMTP != account.ProtocolType) throw new ArgumentException();
                // An empty folder list is rejected; a null list fails when Count is read.
                if (folders.Count < 1) throw new ArgumentException();
                Folders = folders;
                // Subscription comes last, so a task that failed validation never registers its
                // notification.
                Subscribe(notification);
            }

            /// <summary>
            /// The usual path: the default CheckNewMessageNotification, so a check can queue
            /// body-structure and all-parts fetches.
            /// </summary>
            internal CheckNewMessageTask(IAccount account, IList<IFolder> folders, TriggerType trigger) : 
                this(account, folders, trigger, new CheckNewMessageNotification())
            { }

            internal CheckNewMessageTask(IAccount account, IList<IFolder> folders) :
                this(account, folders, TriggerType.UserOperation, new CheckNewMessageNotification())
            { }

            internal CheckNewMessageTask(IAccount account, IList<IFolder> folders, IProtocolNotification notification) :
                this(account, folders, TriggerType.UserOperation, notification)
            { }


            public override async Task ExecuteAsyncImpl()
            {
                // The permission check comes before any IMAP work; a result other than OK is
                // reported as the session result and nothing is synced.
                var ret = await Imap4TaskUtility.CanSendAndReceiveAsync(SessionType)
                    .ConfigureAwait(false);

                if (ret != ProtocolErrorCodes.OK)
                {
                    Notification.OnSessionResult(Account, SessionType,new SessionResult{ErrorCodes = ret}, Trigger);
                    return;
                }

                // Each run builds its own CommonDataStore and passes this task to the service
                // along with the notification.
                await NewImapService().SyncMessagesAsync(Notification, SessionType,new CommonDataStore(), Account, Folders, Trigger, this)
                    .ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Fetches older messages in a requested date range for the given folders, using
        /// CheckOldMessageNotification by default.
        /// </summary>
        internal class CheckOldMessageTask : ImapTask
        {
            internal IList<IFolder> Folders { get; }
            /// <summary>
            /// The period bounds are kept as the long form that DateTime.ToBinary produces, not as
            /// DateTime.
            /// </summary>
            internal long PeriodStartRequest { get; }
            internal long PeriodEndRequest { get; }

            internal CheckOldMessageTask(IAccount account, IList<IFolder> folders, DateTime periodStartRequest,
                DateTime periodEndRequest, TriggerType trigger, IProtocolNotification notification,
                bool interruptible = true) :
                base(account, SessionType.RECEIVE_OLD_MESSAGE, trigger,true)
            {
                if (ProtocolType.IMAP_SMTP != account.ProtocolType) throw new ArgumentException();
                if (folders.Count < 1) throw new ArgumentException();
                Folders = folders;
                // ToBinary packs the ticks and the DateTimeKind into one long; DateTime.FromBinary
                // turns it back into the same value.
                PeriodStartRequest = periodStartRequest.ToBinary();
                PeriodEndRequest = periodEndRequest.ToBinary();
                Subscribe(notification);
            }

            internal CheckOldMessageTask(IAccount account, IList<IFolder> folders, DateTime periodStartRequest,
                DateTime periodEndRequest, TriggerType trigger) :
                this(account, folders, periodStartRequest, periodEndRequest, trigger, new CheckOldMessageNotification())
            { }

            public override async Task ExecuteAsyncImpl()
            {

                var ret = await Imap4TaskUtility.CanSendAndReceiveAsync(SessionType)
                    .ConfigureAwait(false);

                if (ret != ProtocolErrorCodes.OK)
                {
                    Notification.OnSessionResult(Account, SessionType,new SessionResult{ErrorCodes = ret}, Trigger);
                    return;
                }

                // Same sync entry point as new-message checks, but this overload also receives the
                // period start and end.
                await NewImapService().SyncMessagesAsync(Notification, SessionType, new CommonDataStore(), Account, Folders,
                        PeriodStartRequest, PeriodEndRequest, Trigger, this)
                    .ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Server-to-client sync for the given folders; it reuses CheckNewMessageNotification by
        /// default, so it chains the same follow-up fetches as a new-message check.
        /// </summary>
        internal class ServerToClientTask : ImapTask
        {
            internal IList<IFolder> Folders { get; }

            internal ServerToClientTask(IAccount account, IList<IFolder> folders,
                TriggerType trigger, IProtocolNotification notification) :
            base(account, SessionType.SERVER_TO_CLIENT, trigger)
            {
                if (ProtocolType.IMAP_SMTP != account.ProtocolType) throw new ArgumentException();
                if (folders.Count < 1) throw new ArgumentException();
                Folders = folders;
                Subscribe(notification);
            }

            internal ServerToClientTask(IAccount account, IList<IFolder> folders,
                TriggerType trigger) : this(account, folders, trigger, new CheckNewMessageNotification())
            { }

            public override async Task ExecuteAsyncImpl()
            {
                var ret = await Imap4TaskUtility.CanSendAndReceiveAsync(SessionType)
                    .ConfigureAwait(false);

                if (ret != ProtocolErrorCodes.OK)
                {
                    Notification.OnSessionResult(Account, SessionType,new SessionResult{ErrorCodes = ret}, Trigger);
                    return;
                }

                // After the permission check, the service runs its server-to-client sync with a
                // fresh data store.
                await NewImapService().ServerToClientAsync(Notification, SessionType, new CommonDataStore(), Account, Folders, Trigger, this)
                    .ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Syncs the account's remote folder list; it needs no folder argument and does no
        /// permission check before running.
        /// </summary>
        internal class FolderSyncTask : ImapTask
        {
            internal FolderSyncTask(IAccount account, TriggerType trigger) :
                base(account, SessionType.SYNC_FOLDERS, trigger)
            {
                if (ProtocolType.IMAP_SMTP != account.ProtocolType) throw new ArgumentException();
            }

            internal FolderSyncTask(IAccount account) :
                this(account, TriggerType.UserOperation)
            { }

            /// <summary>
            /// The service gets no data store here, only the notification, account and trigger.
            /// </summary>
            public override async Task ExecuteAsyncImpl()
            {
                await NewImapService().SyncRemoteFolderAsync(Notification, SessionType, Account, Trigger, this)
                    .ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Downloads one attachment of a stored message, found by the message in Param and a
        /// zero-based attachment index.
        /// </summary>
        internal class ReceiveAttachmentTask : ImapTask
        {
            private ReceiveAttachmentParams Param { get; }
            /// <summary>
            /// Settable so the task can use a different store; it defaults to a new
            /// CommonDataStore.
            /// </summary>
            internal CommonDataStore DataStore { get; set; } = new CommonDataStore();
            internal ReceiveAttachmentTask(IAccount account, ReceiveAttachmentParams param, TriggerType trigger, 
                bool interruptible = true, ProtocolTaskPriority? priority = null) :
                base(account, SessionType.RECEIVE_ATTACHMENT, trigger, interruptible, priority)
            {
                if (ProtocolType.IMAP_SMTP != account.ProtocolType) throw new ArgumentException();
                // A params object with no message, or a negative attachment index, is rejected.
                if (null == param.Message || 0 > param.AttachmentIndex) throw new ArgumentException();
                Param = param;
            }

            internal ReceiveAttachmentTask(IAccount account, ReceiveAttachmentParams param, ProtocolTaskPriority? priority = null) :
                this(account, param, TriggerType.UserOperation, priority: priority)
            {
            }

            public override async Task ExecuteAsyncImpl()
            {
                var ret = await Imap4TaskUtility.CanSendAndReceiveAsync(SessionType)
                    .ConfigureAwait(false);

                if (ret != ProtocolErrorCodes.OK)
                {
                    Notification.OnSessionResult(Account, SessionType,new SessionResult{ErrorCodes = ret}, Trigger);
                    return;
                }

                // The message is re-read from the store by id, and the first match, if any, is
                // used.
                var message = DataStore.GetMessageRx(new[] {Param.Message.MessageId}).ToEnumerable().FirstOrDefault();

                // A message no longer in the store is reported as RECEIVE_GENERAL.
                if (message == null)
                {
                    Notification.OnSessionResult(Account, SessionType, new SessionResult{ErrorCodes = ProtocolErrorCodes.RECEIVE_GENERAL}, Trigger);
                    return;
                }

                // An attachment already downloaded is not fetched again; the session is reported
                // with ret, which is OK at this point, so callers treat it as success.
                if (message.Attachment[Param.AttachmentIndex].IsReceived)
                {
                    Notification.OnSessionResult(Account, SessionType.RECEIVE_ATTACHMENT, new SessionResult
                    {
                        ErrorCodes = ret
                    }, Trigger);

                    return;
                }

                // The service gets the message from Param, not the copy just read, along with the
                // index and this task's data store.
                await NewImapService().ReceiveAttachmentAsync(
                        Notification,
                        SessionType, 
                        DataStore, 
                        Account,
                        Param.Message, 
                        Param.AttachmentIndex,
                        Trigger,
                        this)
                    .ConfigureAwait(false);
            }
        }
        /// <summary>
        /// Fetches the body of a single message in a folder; no default notification is subscribed
        /// here.
        /// </summary>
        internal class GetMessageBodyTask : ImapTask
        {
            private IFolder _folder { get; }
            private long _messageId { get; }
            /// <summary>
            /// The priority constructor of ImapTask makes this task not interruptible.
            /// </summary>
            internal GetMessageBodyTask(IAccount account, IFolder folder, long messageId, TriggerType trigger,
                ProtocolTaskPriority? priority) : 
                base(account, SessionType.RECEIVE_BODY, trigger, priority)
            {
                if (ProtocolType.IMAP_SMTP != account.ProtocolType) throw new ArgumentException();

                _folder = folder;
                _messageId = messageId;
            }

            internal GetMessageBodyTask(IAccount account, IFolder folder, long messageId, 
                ProtocolTaskPriority? priority) : 
                this(account, folder, messageId, TriggerType.UserOperation, priority){}

            public override async Task ExecuteAsyncImpl()
            {
                var ret = await Imap4TaskUtility.CanSendAndReceiveAsync(SessionType)
                    .ConfigureAwait(false);

                if (ret != ProtocolErrorCodes.OK)
                {
                    Notification.OnSessionResult(Account, SessionType,new SessionResult{ErrorCodes = ret}, Trigger);
                    return;
                }

                // After the permission check, the service downloads the body into a fresh
                // CommonDataStore.
                await NewImapService().GetMessageBodyAsync(Notification, SessionType, new CommonDataStore(), Account, _folder, _messageId,
                    Trigger, this)
                    .ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Fetches body structure for a folder; its default notification continues with all parts
        /// once the structure has arrived.
        /// </summary>
        internal class FetchBodyStructureTask : ImapTask
        {
            private IFolder Folder { get; }

            /// <summary>
            /// Only the folder is taken from the params object; there is no folder-count check as
            /// in the sync tasks.
            /// </summary>
            internal FetchBodyStructureTask(IAccount account, ReceiveBodyStructureParams param, TriggerType trigger,
                IProtocolNotification notification, bool interruptible = true, ProtocolTaskPriority? priority = null) :
                base(account, SessionType.FETCH_BODY_STRUCTURE, trigger, interruptible, priority)
            {
                if (account.ProtocolType != ProtocolType.IMAP_SMTP)
                    throw new ArgumentException();

                Folder = param.Folder;
                Subscribe(notification);
            }

            /// <summary>
            /// Default path: FetchBodyStructureNotification, interruptible, with the caller's
            /// priority.
            /// </summary>
            internal FetchBodyStructureTask(IAccount account,ReceiveBodyStructureParams param, TriggerType trigger, 
              ProtocolTaskPriority? priority) : this(account,param,trigger, new FetchBodyStructureNotification(), true, priority)
            {
            }

            public override async Task ExecuteAsyncImpl()
            {
                // No permission check is made before this fetch; it runs directly on a fresh data
                // store.
                await NewImapService().FetchBodyStructureAsync(Notification, SessionType,new CommonDataStore(), Account, Folder, Trigger, this)
                    .ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Fetches all message parts for a folder; the default FetchAllPartNotification re-queues
        /// itself when the server asks for more parts.
        /// </summary>
        internal class FetchAllPartsTask : ImapTask
        {
            private IFolder Folder { get; }
            /// <summary>
            /// Interruptible by default; the notification is subscribed after the protocol check.
            /// </summary>
            internal FetchAllPartsTask(IAccount account, IFolder folder, TriggerType trigger, IProtocolNotification notification,
                bool interruptible = true) :
                base(account, SessionType.FETCH_ALL_PARTS, trigger, interruptible)
            {
                if (ProtocolType.IMAP_SMTP != account.ProtocolType) throw new ArgumentException();

                Folder = folder;
                Subscribe(notification);
            }
            /// <summary>
            /// Default-notification overloads; the two-argument form also defaults the trigger to
            /// UserOperation.
            /// </summary>
            internal FetchAllPartsTask(IAccount account, IFolder folder, TriggerType trigger) : 
                this(account,folder,trigger, new FetchAllPartNotification()){ }
            internal FetchAllPartsTask(IAccount account, IFolder folder) :
                this(account,folder,TriggerType.UserOperation, new FetchAllPartNotification()){ }
            internal FetchAllPartsTask(IAccount account, IFolder folder,IProtocolNotification notification) :
                this(account,folder,TriggerType.UserOperation, notification){ }

            public override async Task ExecuteAsyncImpl()
            {
                await NewImapService().FetchAllPartsAsync(Notification, SessionType, new CommonDataStore(), Account, Folder, Trigger, this)
                    .ConfigureAwait(false);
            }
        }


        /// <summary>
        /// Pushes local changes to the server; it has no protocol-type check and, by default, a
        /// plain DefaultProtocolNotification with no chaining.
        /// </summary>
        internal class ClientToServerTask : ImapTask
        {
            internal ClientToServerTask(IAccount account, TriggerType trigger,IProtocolNotification notification) :
                base(account, SessionType.CLIENT_TO_SERVER, trigger)
            {
                Subscribe(notification);
            }

            /// <summary>
            /// With DefaultProtocolNotification, no follow-up tasks are queued by this notification
            /// class.
            /// </summary>
            internal ClientToServerTask(IAccount account, TriggerType trigger) :
                this(account, trigger, new DefaultProtocolNotification())
            { }


            public override async Task ExecuteAsyncImpl()
            {
                // A new SyncOperationService is passed in alongside the data store, and the
                // service uses it while syncing client changes.
                await NewImapService().ClientToServerAsync(Notification, SessionType, new CommonDataStore(), Account,
                        new BelriVo.Core.DataStore.SyncOperation.SyncOperationService(), Trigger, this)
                    .ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Sends one stored message over SMTP, first resizing attachments when the configuration
        /// asks for it; its MessageId is exposed through ISendMessageProtocolTask.
        /// </summary>
        internal class SendMessageTask : ImapTask, ISendMessageProtocolTask
        {
            /// <summary>
            /// Attachment size limit taken from the account's sent-mail input check behavior when
            /// the task is built, and handed to the image resizer.
            /// </summary>
            private readonly int _maxAttachmentsSize;

            public long MessageId { get; }
            private CommonDataStore _dataStore { get; }

            internal SendMessageTask(IAccount account, long msgId, CommonDataStore dataStore, TriggerType trigger, IProtocolNotification notification,
            ProtocolTaskPriority? priority) :
                base(account, SessionType.SEND_MESSAGE, trigger, priority)
            {
                if (ProtocolType.IMAP_SMTP != account.ProtocolType) 
                    throw new ArgumentException();

                // Message ids below 1 are rejected, so 0 and negative ids never reach the store.
                if (1 > msgId)
                    throw new ArgumentException();

                // The behavior resolver reads the Account property, which the base constructor has
                // already set from the account argument.
                ISentMailInputCheckBehavior checker =
                    DependencyManager.Instance.Container.Resolve<IAccountBehaviorResolver>()
                        .Resolve(Account).SentMailInputCheckBehavior;

                // Only MaxValue of the size checker is kept; the checker object itself is not
                // stored.
                _maxAttachmentsSize = checker.GetAttachmentSizeChecker().MaxValue;
                MessageId = msgId;
                _dataStore = dataStore;
                Subscribe(notification);
            }

            /// <summary>
            /// Default path: a new data store and a SendMessageNotification for the same id, so a
            /// successful send is followed by filing the message.
            /// </summary>
            internal SendMessageTask(IAccount account, long msgId, TriggerType trigger,
                ProtocolTaskPriority? priority) : 
                this(account, msgId, new CommonDataStore(), trigger, new SendMessageNotification(msgId), priority)
            {
            }

            internal SendMessageTask(IAccount account, long msgId, IProtocolNotification notification, 
                ProtocolTaskPriority? priority = null) :
                this(account, msgId, new CommonDataStore(), TriggerType.UserOperation, notification, priority)
            {
            }

            internal SendMessageTask(IAccount account, long msgId, CommonDataStore dataStore,
                IProtocolNotification notification, ProtocolTaskPriority? priority = null) :
                this(account, msgId, dataStore, TriggerType.UserOperation, notification, priority)
            {
            }

            /// <summary>
            /// Order: permission check, load the message, optional attachment resize, SMTP send,
            /// then a flag update for replies; each early exit reports a result that carries this
            /// message id.
            /// </summary>
            public override async Task ExecuteAsyncImpl()
            {
                // A failed permission check is reported through CreateResult, so the result
                // carries the message id.
                var ret = await Imap4TaskUtility.CanSendAndReceiveAsync(SessionType)
                    .ConfigureAwait(false);

                if (ret != ProtocolErrorCodes.OK)
                {
                    Notification.OnSessionResult(Account, SessionType, CreateResult(ret), Trigger);
                    return;
                }

                // The message is read from this task's own data store; null means it no longer
                // exists.
                var targetMessage = await _dataStore.GetMessageRx(new[] {MessageId}).FirstOrDefaultAsync();

                if (targetMessage == null)
                {
                    Notification.OnSessionResult(Account, SessionType, CreateResult(ProtocolErrorCodes.SEND_GENERAL), Trigger);
                    return;
                }

                // The resize step runs only when the application configuration turns on
                // TryResizedAttachement.
                if (DependencyManager.Instance.Container.Resolve<IApplicationConfiguration>().TryResizedAttachement)
                {
                    // The resizer's result is mapped to a protocol code; only OK lets the send go
                    // ahead.
                    switch (await ResizeAttachmentAsync(targetMessage).ConfigureAwait(false)) 
                    {
                        // Attachments still too large after resizing stop the send with
                        // SEND_ATTACH_SIZE_OVER.
                        case AttachmentImageResizerErrorCodes.ExceededMaxSize:
                            ret = ProtocolErrorCodes.SEND_ATTACH_SIZE_OVER;
                            break;
                        // Nothing needed resizing, so the message already read is sent as it is.
                        case AttachmentImageResizerErrorCodes.NotResized:
                            ret = ProtocolErrorCodes.OK;
                            break;
                        // After a successful resize the user is shown the success resource text
                        // and the message is loaded again.
                        case AttachmentImageResizerErrorCodes.NoError:
                            QLMessage.Show(AppCoreResources.ImageResizeResultSuccess);
                            ret = ProtocolErrorCodes.OK;
                            // Re-reading means the send uses the record as it stands after the
                            // resizer, which was given the same data store, has run.
                            targetMessage = await _dataStore.GetMessageRx(new[] {MessageId}).FirstOrDefaultAsync();
                            break;
                        // Any other resizer result is treated as a general send failure.
                        default:
                            ret = ProtocolErrorCodes.SEND_GENERAL;
                            break;
                    }

                    if (ret != ProtocolErrorCodes.OK)
                    {
                        Notification.OnSessionResult(Account, SessionType, CreateResult(ret), Trigger);
                        return;
                    }
                }

                // The send is given the notification, data store, account, a single-message list,
                // session type, trigger and this task.
                await NewSmtpService().SendMessagesAsync(Notification, _dataStore, Account, new List<IMessage> {targetMessage}, SessionType, Trigger, this)
                    .ConfigureAwait(false);


                // Only a status exactly equal to REPLY is written back; a reply that also has
                // other flags does not match this test.
                if (targetMessage.Status == MessageStatus.REPLY)
                {
                    await _dataStore
                        .UpdateMessageFlagsRx(new List<IFlagsContainer>
                        {
                            new FlagsContainerBuilder(targetMessage.AccountId, targetMessage.MessageId, targetMessage.FolderId)
                                .Status(targetMessage.Status).Build()
                        });
                }
            }

            /// <summary>
            /// Virtual factory so the resizer can be replaced; it is given the data store, message,
            /// account and size limit.
            /// </summary>
            internal virtual IAttachmentImageResizer NewAttachmentImageResizer(IMessage message)
            => new AttachmentImageResizer(_dataStore, message, Account, _maxAttachmentsSize);

            /// <summary>
            /// Runs the resizer's ResizeAttachments and returns its error code for the switch
            /// above.
            /// </summary>
            internal virtual async Task<AttachmentImageResizerErrorCodes> ResizeAttachmentAsync(IMessage message)
            => await NewAttachmentImageResizer(message).ResizeAttachments().ConfigureAwait(false);

            /// <summary>
            /// Builds a SessionResult that always carries this task's message id with the given
            /// code, so listeners can tell which message failed.
            /// </summary>
            internal ISessionResult CreateResult(ProtocolErrorCodes codes)
            {
                var result = new SessionResult();
                result.MsgIds = new[] { MessageId };
                result.ErrorCodes = codes;
                return result;
            }
        }
    }
}

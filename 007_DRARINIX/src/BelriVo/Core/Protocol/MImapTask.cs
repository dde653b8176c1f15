/*
 * Creates the M-IMAP protocol tasks for the task framework and defines them as nested ProtocolTask
 * classes. Each constructor checks the account's protocol and its arguments, so bad input fails
 * when a task is created rather than when it runs. Most ExecuteAsyncImpl bodies follow one path on
 * a thread-pool thread: a network check through MImapTaskUtility, a look at the local copy of the
 * message, and then the server work inside DRARINIX.MailCoreOperation.TryLock. There a disposable
 * MImap, tied to the task's cancellation token, is handed to the IMailerCoreHolder singleton.
 * Outcomes go to Notification as session start and result calls, and AutoReceiveTask instead hands
 * off to a separate new-message receive through ProtocolTaskManager.
 */
using BelriVo.Core.Behavior;
using BelriVo.Core.Common.Behavior;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Data;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Protocol;
using DRARINIX.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Unity;
using Unity.Resolution;

namespace BelriVo.Core.Protocol
{
    /// <summary>
    /// IMAPプロトコルタスク
    /// </summary>
    public class MImapTask : IProtocolTaskLists
    {
        #region IProtocolTaskLists メンバー

        /// <summary>
        /// 新着受信を行うIProtocolTaskを作成します。
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="folders">対象のフォルダ</param>
        /// <param name="trigger"></param>
        /// <returns>IProtocolTask</returns>
        public ProtocolTask ReceiveNewMessage(IAccount account, IList<IFolder> folders, TriggerType trigger)
        {
            // The CheckNewMessageTask constructor throws ArgumentException unless the account is
            // M-IMAP and exactly one folder is given.
            return new CheckNewMessageTask(account, folders, trigger);
        }

        /// <summary>
        /// 過去メールを受信を行うIProtocolTaskを作成します。
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="folders">対象のフォルダ</param>
        /// <param name="periodStartRequest">取得対象期間(日付開始)</param>
        /// <param name="periodEndRequest">取得対象期間(日付終了)</param>
        /// <param name="trigger"></param>
        /// <returns>IProtocolTask</returns>
        public ProtocolTask ReceiveOldMessage(IAccount account, IList<IFolder> folders, DateTime periodStartRequest, DateTime periodEndRequest, TriggerType trigger)
        {
            return null;
        }

        /// <summary>
        /// D&amp;S用のフォルダ同期を行うIProtocolTaskを作成します。
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="trigger"></param>
        /// <returns>IProtocolTask</returns>
        public ProtocolTask SyncFolder(IAccount account, TriggerType trigger)
        {
            return new FolderSyncTask(account, trigger);
        }

        /// <summary>
        /// プッシュ受信を行うIProtocolTaskを作成します。
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="param">受信パラメータ</param>
        /// <param name="trigger"></param>
        /// <returns>IProtocolTask</returns>
        public ProtocolTask AutoReceive(IAccount account, AutoReceiveParams param, TriggerType trigger)
        {
            // No ILocalDataService is passed, so the task builds its MImapStore with the default
            // constructor.
            return new AutoReceiveTask(account, param, trigger);
        }

        /// <summary>
        /// 添付ファイル受信を行うIProtocolTaskを作成します。
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="param">受信パラメータ</param>
        /// <param name="trigger"></param>
        /// <param name="priority"></param>
        /// <returns>IProtocolTask</returns>
        public ProtocolTask ReceiveAttachment(IAccount account, ReceiveAttachmentParams param, TriggerType trigger, ProtocolTaskPriority? priority)
        {
            return new ReceiveAttachmentTask(account, param, trigger);
        }

        /// <summary>
        /// 本文受信を行うIProtocolTaskを作成します。
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="folder">メール情報格納データベース</param>
        /// <param name="messageId">メールID</param>
        /// <param name="trigger"></param>
        /// <param name="priority"></param>
        /// <returns>IProtocolTask</returns>
        public ProtocolTask GetMessageBody(IAccount account, IFolder folder, long messageId, TriggerType trigger, ProtocolTaskPriority? priority)
        {
            return new GetMessageBodyTask(account, folder, messageId, trigger);
        }

        /// <summary>
        /// FetchAllPartsを行うIProtocolTaskを作成します。
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="folder">フォルダー</param>
        /// <param name="trigger"></param>
        /// <returns>IProtocolTask</returns>
        public ProtocolTask FetchAllParts(IAccount account, IFolder folder, TriggerType trigger)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// クライアント側の監視対象フォルダを移動するIProtocolTaskを作成します。
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="trigger"></param>
        /// <returns></returns>
        public ProtocolTask ClientToServer(IAccount account, TriggerType trigger)
        {
            return null;
        }

        /// <summary>
        /// 指定のメールを送信するIProtocolTaskを作成します。
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="messageId">メッセージID</param>
        /// <param name="trigger"></param>
        /// <param name="priority"></param>
        /// <returns>IProtocolTask</returns>
        public ProtocolTask SendMessage(IAccount account, long messageId, TriggerType trigger, ProtocolTaskPriority? priority)
        {
            // The send path is the only one here that builds its MImap with UseCacheForSendMsg.
            // The other tasks use DBCacheOption.None.
            return new SendMessageTask(account, messageId, trigger, MImap.DBCacheOption.UseCacheForSendMsg);
        }

        /// <summary>
        /// 迷惑メール報告を行うIProtocolTaskを作成します。
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="messageIds">メール ID 配列</param>
        /// <param name="trigger"></param>
        /// <returns>IProtocolTask</returns>
        public ProtocolTask ReportJunkMessages(IAccount account, long[] messageIds, TriggerType trigger)
        {
            // No data store is passed, so the task creates its own CommonDataStore.
            return new ReportJunkMessagesTask(account, messageIds, trigger);
        }

        /// <summary>
        /// メッセージのボディ構造を取得するIProtocolTaskを作成します。
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="param"></param>
        /// <param name="trigger"></param>
        /// <param name="priority"></param>
        /// <returns>IProtocolTask</returns>
        public ProtocolTask FetchBodyStructure(IAccount account, ReceiveBodyStructureParams param, TriggerType trigger, ProtocolTaskPriority? priority)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// サーバ側のフォルダを、変更されたクライアント側の監視対象フォルダに移動するIProtocolTaskを作成します。
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="folders">フォルダリスト</param>
        /// <param name="trigger"></param>
        /// <returns>IProtocolTask</returns>
        public ProtocolTask ServerToClient(IAccount account, IList<IFolder> folders, TriggerType trigger)
        {
            return null;
        }

        #endregion

        /// <summary>
        /// 新着受信作業クラス
        /// </summary>
        internal class CheckNewMessageTask : ProtocolTask
        {
            #region コンストラクタ

            /// <summary>
            /// タスクを初期化します。
            /// </summary>
            /// <param name="account">実行するアカウント</param>
            /// <param name="folders">対象のフォルダ</param>
            /// <param name="trigger"></param>
            internal CheckNewMessageTask(IAccount account, IList<IFolder> folders, TriggerType trigger) : base(account, SessionType.ReceiveNewMessage, trigger)
            {
                // Only M-IMAP accounts are accepted; any other protocol throws at construction, not
                // at execution.
                if (account.ProtocolType != ProtocolType.MIMAP)
                {
                    throw new ArgumentException();
                }
                // The folder list must hold exactly one entry. An empty list or a list of two
                // throws. AutoReceiveTask sends a one-element array to match this rule.
                if (folders.Count != 1)
                {
                    throw new ArgumentException();
                }
            }

            /// <summary>
            /// タスクを初期化します。
            /// </summary>
            /// <param name="account">実行するアカウント</param>
            /// <param name="folders">対象のフォルダ</param>
            internal CheckNewMessageTask(IAccount account, IList<IFolder> folders)
                : this(account, folders, TriggerType.Other)
            {
            }
            #endregion
            #region オーバーライド メソッド

            /// <summary>
            /// 新着受信の処理を行います。
            /// </summary>
            /// <returns>スレッド</returns>
            public override Task ExecuteAsyncImpl()
            {
                // Task.Run with an async lambda returns a task that finishes only after the
                // awaited work inside it completes, not after the first await.
                return Task.Run(async () =>
                {
                    var errorCode = await MImapTaskUtility.CanSendAndReceiveAsync(this.SessionType);
                    if (errorCode != ProtocolErrorCodes.None)
                    {
                        // When the network check fails, only a result is sent, with no
                        // OnSessionStart before it. Listeners must accept a result without a
                        // start.
                        this.Notification.OnSessionResult(this.Account, this.SessionType, new SessionResult { ErrorCodes = errorCode }, Trigger);
                        return;
                    }

                    // The whole server exchange runs inside TryLock. A false return from TryLock
                    // is reported as ExecuteCancelMessage and not as a network error.
                    if (!DRARINIX.MailCoreOperation.TryLock(() =>
                    {
                        // ReCheckNewMsg is subscribed to this task before the session start is
                        // announced. AutoReceiveTask puts signal UIDs into the same singleton.
                        this.Subscribe(ReCheckNewMsg.GetInstance());
                        this.Notification.OnSessionStart(this.Account, this.SessionType, Trigger);
                        // The MImap is set up for receiving and gets the task's cancellation
                        // token. The using block disposes it when ReceiveMessage returns or
                        // throws.
                        using (var confirmer = new MImap(this.Account, MImapFileOperation.Purpose.RECEIVE_MESSAGE, this._tokenSource.Token, MImap.DBCacheOption.None))
                        {
                            confirmer.ProtocolNotification = this.Notification;
                            IMailerCoreHolder.GetInstance().ReceiveMessage(confirmer, this.Account.ReceiveUserName, this.Account.ReceiveServerAddress);
                        }

                    }))
                    {
                        this.Notification.OnSessionResult(this.Account, this.SessionType, new SessionResult { ErrorCodes = ProtocolErrorCodes.ExecuteCancelMessage }, Trigger);
                    }
                });
            }

            #endregion
        }

        /// <summary>
        /// フォルダ同期作業クラス
        /// </summary>
        internal class FolderSyncTask : ProtocolTask
        {
            #region コンストラクタ

            /// <summary>
            /// タスクを初期化します。
            /// </summary>
            /// <param name="account">実行するアカウント</param>
            /// <param name="trigger"></param>
            internal FolderSyncTask(IAccount account, TriggerType trigger) : base(account, SessionType.DRARINIX_SyncFolder, trigger)
            {
                // Only M-IMAP accounts are accepted; anything else throws at construction.
                if (account.ProtocolType != ProtocolType.MIMAP)
                {
                    throw new ArgumentException();
                }
            }

            /// <summary>
            /// タスクを初期化します。
            /// </summary>
            /// <param name="account">実行するアカウント</param>
            internal FolderSyncTask(IAccount account)
                : this(account, TriggerType.Other)
            {
            }


            #endregion
            #region オーバーライド メソッド

            /// <summary>
            /// フォルダ同期の処理を行います。
            /// </summary>
            /// <returns>スレッド</returns>
            public override Task ExecuteAsyncImpl()
            {
                // Folder sync does no server work for M-IMAP. It announces a start and then
                // reports success with ProtocolErrorCodes.None right away.
                return Task.Run(() =>
                {
                    this.Notification.OnSessionStart(this.Account, this.SessionType, Trigger);
                    this.Notification.OnSessionResult(this.Account, this.SessionType, new SessionResult { ErrorCodes = ProtocolErrorCodes.None }, Trigger);
                });
            }

            #endregion
        }

        /// <summary>
        /// プッシュ受信作業クラス
        /// </summary>
        internal class AutoReceiveTask : ProtocolTask
        {
            #region プロパティ

            /// <summary>
            /// Param carries the SignalUid that starts this push receive.
            /// </summary>
            private AutoReceiveParams Param { get; }
            /// <summary>
            /// MImapStore records a signal UID as unfetched when the core holder does not take the
            /// request.
            /// </summary>
            private MImapStore MImapStore { get; }
            #endregion

            #region コンストラクタ

            /// <summary>
            /// タスクを初期化します。
            /// </summary>
            /// <param name="account">実行するアカウント</param>
            /// <param name="param">自動受信パラメータ</param>
            /// <param name="trigger"></param>
            internal AutoReceiveTask(IAccount account, AutoReceiveParams param, TriggerType trigger, ILocalDataService dataService = null) : base(account, SessionType.ReceiveNewMessage, trigger)
            {
                // Only M-IMAP accounts are accepted; anything else throws at construction.
                if (account.ProtocolType != ProtocolType.MIMAP)
                {
                    throw new ArgumentException();
                }
                this.Param = param;
                // A caller can inject a data service, for example in tests. Without one, the store
                // uses its default constructor.
                this.MImapStore = dataService != null
                    ? new MImapStore(dataService)
                    : new MImapStore();
            }

            /// <summary>
            /// タスクを初期化します。
            /// </summary>
            /// <param name="account">実行するアカウント</param>
            /// <param name="param">自動受信パラメータ</param>
            internal AutoReceiveTask(IAccount account, AutoReceiveParams param, ILocalDataService dataService = null)
                : this(account, param, TriggerType.Other, dataService)
            {
            }


            #endregion
            #region オーバーライド メソッド

            /// <summary>
            /// プッシュ受信の処理を行います。
            /// </summary>
            /// <returns>スレッド</returns>
            public override Task ExecuteAsyncImpl()
            {
                return Task.Run(() =>
                {
                    // The UID is given to ReCheckNewMsg before registration, so the re-check
                    // singleton knows it whichever branch follows.
                    ReCheckNewMsg.GetInstance().PutSignalUid(this.Param.SignalUid);

                    // 受信要求を保持
                    if (!IMailerCoreHolder.GetInstance().RegisterSignalUid(this.Param.SignalUid, OnStoredUnfechedUid))
                    {
                        // db更新
                        if (this.MImapStore.RegisterUnfetchedUid(this.Account, this.Param.SignalUid))
                        {
                            //未受信を受ける
                            StartReceiveMessage();
                        }
                        else
                        {
                            // 更新なければおわらせる。
                            this.Notification.OnSessionStart(this.Account, this.SessionType, Trigger);
                            this.Notification.OnSessionResult(this.Account, this.SessionType, new SessionResult { ErrorCodes = ProtocolErrorCodes.None }, Trigger);
                        }
                        // In the branch that calls StartReceiveMessage, this task sends no start
                        // or result of its own. The receive it starts carries the cloned
                        // notification.
                        return;
                    }

                    //ここまできたらおわっとく。
                    this.Notification.OnSessionStart(this.Account, this.SessionType, Trigger);
                    this.Notification.OnSessionResult(this.Account, this.SessionType, new SessionResult { ErrorCodes = ProtocolErrorCodes.None }, Trigger);

                });
            }

            /// <summary>
            /// 未受信のUIDを持っていたときに呼ばれる
            /// </summary>
            /// <param name="uid"></param>
            /// <param name="stored"></param>
            private void OnStoredUnfechedUid(long uid, bool stored)
            {
                // The callback starts a receive only when stored is true. A false call does
                // nothing.
                if (stored)
                {
                    StartReceiveMessage();
                }
            }

            /// <summary>
            /// 新着受信をスタートする
            /// </summary>
            private void StartReceiveMessage()
            {
                // TaskUtil.GetResult blocks on the async folder list. Then the first folder whose
                // name is exactly "INBOX" is picked, using a case-sensitive == comparison.
                var folder = TaskUtil.GetResult<IList<IFolder>>(() => new CommonDataStore().GetFolderListAsync(this.Account))
                    .Where(f => f.FolderName == "INBOX").FirstOrDefault();
                // If the account has no folder named "INBOX", nothing is started and nothing is
                // reported.
                if (folder != null)
                {
                    var notifer = CompositeProtocolNotification.CloneWithFilter(this.Notification,
                        typeof(ReceiveNewMessageFinishNotification));
                    // The receive runs as its own task through ProtocolTaskManager, with one
                    // folder as CheckNewMessageTask requires, and keeps this task's trigger.
                    ProtocolTaskManager.ReceiveNewMessage(this.Account, new[] { folder }, notifer, this.Trigger);
                }
            }

            #endregion

        }

        /// <summary>
        /// 添付ファイル受信作業クラス
        /// </summary>
        internal class ReceiveAttachmentTask : ProtocolTask
        {
            #region プロパティ

            private ReceiveAttachmentParams Param { get; }
            /// <summary>
            /// DataStore is settable, so another store can be placed here before ExecuteAsyncImpl
            /// runs.
            /// </summary>
            internal CommonDataStore DataStore { get; set; } = new CommonDataStore();

            #endregion
            #region コンストラクタ

            /// <summary>
            /// タスクを初期化します。
            /// </summary>
            /// <param name="account">実行するアカウント</param>
            /// <param name="param">受信パラメータ</param>
            /// <param name="trigger"></param>
            internal ReceiveAttachmentTask(IAccount account, ReceiveAttachmentParams param, TriggerType trigger) : base(account, SessionType.ReceiveAttachment, trigger)
            {
                if (account.ProtocolType != ProtocolType.MIMAP)
                {
                    throw new ArgumentException();
                }
                // Only a null message or a negative index is rejected here. The upper bound of
                // AttachmentIndex is not checked against the message's attachments at this point.
                if (param.Message == null || param.AttachmentIndex < 0)
                {
                    throw new ArgumentException();
                }
                this.Param = param;
            }

            /// <summary>
            /// タスクを初期化します。
            /// </summary>
            /// <param name="account">実行するアカウント</param>
            /// <param name="param">受信パラメータ</param>
            internal ReceiveAttachmentTask(IAccount account, ReceiveAttachmentParams param)
                : this(account, param, TriggerType.Other)
            {
            }


            #endregion
            #region オーバーライド メソッド

            /// <summary>
            /// 添付ファイル受信の処理を行います。
            /// </summary>
            /// <returns>スレッド</returns>
            public override Task ExecuteAsyncImpl()
            {
                return Task.Run(async () =>
                {
                    var errorCode = await MImapTaskUtility.CanSendAndReceiveAsync(this.SessionType);
                    if (errorCode != ProtocolErrorCodes.None)
                    {
                        this.Notification.OnSessionResult(this.Account, this.SessionType, new SessionResult { ErrorCodes = errorCode }, Trigger);
                        return;
                    }
                    // The message is loaded again from the local store by its id, so the received
                    // flag reflects the current data. The Rx stream is read as a blocking
                    // enumerable, and the first item, or null, is used.
                    var message = this.DataStore.GetMessageRx(new[] { Param.Message.MessageId }).ToEnumerable().FirstOrDefault();
                    if (message == null)
                    {
                        this.Notification.OnSessionResult(this.Account, this.SessionType, new SessionResult { ErrorCodes = ProtocolErrorCodes.GetMessageOnLocal }, Trigger);
                        return;
                    }
                    // An attachment that is already received ends with success before any lock or
                    // server contact, and no session start is sent.
                    if (message.Attachment[Param.AttachmentIndex].IsReceived)
                    {
                        this.Notification.OnSessionResult(this.Account, this.SessionType, new SessionResult { ErrorCodes = ProtocolErrorCodes.None }, Trigger);
                        return;
                    }
                    // The owner check uses the message supplied in Param. The body task uses the
                    // message loaded again from the store.
                    if (!MImapTaskUtility.IsValidUser(this.Account, this.Param.Message))
                    {
                        this.Notification.OnSessionResult(this.Account, this.SessionType, new SessionResult { ErrorCodes = ProtocolErrorCodes.ExecuteInvalidUserMessage }, Trigger);
                        return;
                    }

                    if (!DRARINIX.MailCoreOperation.TryLock(() =>
                    {
                        using (var confirmer = new MImap(this.Account, MImapFileOperation.Purpose.RECEIVE_MESSAGE, this._tokenSource.Token, MImap.DBCacheOption.None))
                        {
                            // The start is announced only after the lock action runs and the MImap
                            // exists. Earlier exits send a result only.
                            this.Notification.OnSessionStart(this.Account, this.SessionType, Trigger);
                            confirmer.ProtocolNotification = this.Notification;
                            IMailerCoreHolder.GetInstance().ReceiveAttachment(confirmer, this.Account.ReceiveUserName, this.Account.ReceiveServerAddress, this.Param.Message, this.Param.AttachmentIndex);
                        }
                    }))
                    {
                        // A false return from TryLock is reported with the attachment-specific
                        // cancel code.
                        this.Notification.OnSessionResult(this.Account, this.SessionType, new SessionResult { ErrorCodes = ProtocolErrorCodes.ExecuteCancelAttachment }, Trigger);
                    }
                });
            }

            #endregion
        }


        /// <summary>
        /// 本文受信作業クラス
        /// </summary>
        internal class GetMessageBodyTask : ProtocolTask
        {
            #region プロパティ

            /// <summary>
            /// The id of the message whose body is fetched. It is used both for the local lookup
            /// and for the core ReceiveBody call.
            /// </summary>
            long _messageId { get; }
            internal CommonDataStore DataStore { get; set; } = new CommonDataStore();

            #endregion
            #region コンストラクタ

            /// <summary>
            /// タスクを初期化します。
            /// </summary>
            /// <param name="account">実行するアカウント</param>
            /// <param name="folder">メール情報格納データベース</param>
            /// <param name="messageId">メールID</param>
            /// <param name="trigger"></param>
            internal GetMessageBodyTask(IAccount account, IFolder folder, long messageId, TriggerType trigger) : base(account, SessionType.GetMessageBody, trigger)
            {
                if (account.ProtocolType != ProtocolType.MIMAP)
                {
                    throw new ArgumentException();
                }
                this._messageId = messageId;
            }

            /// <summary>
            /// タスクを初期化します。
            /// </summary>
            /// <param name="account">実行するアカウント</param>
            /// <param name="folder">メール情報格納データベース</param>
            /// <param name="messageId">メールID</param>
            internal GetMessageBodyTask(IAccount account, IFolder folder, long messageId)
                : this(account, folder, messageId, TriggerType.Other)
            {
            }


            #endregion
            #region オーバーライド メソッド

            /// <summary>
            /// 本文受信の処理を行います。
            /// </summary>
            /// <returns>スレッド</returns>
            public override Task ExecuteAsyncImpl()
            {
                return Task.Run(async () =>
                {
                    var errorCode = await MImapTaskUtility.CanSendAndReceiveAsync(this.SessionType);
                    if (errorCode != ProtocolErrorCodes.None)
                    {
                        this.Notification.OnSessionResult(this.Account, this.SessionType, new SessionResult { ErrorCodes = errorCode }, Trigger);
                        return;
                    }

                    // The message is loaded from the local store. If it is missing, the task
                    // reports GetMessageOnLocal and never contacts the server.
                    var message = this.DataStore.GetMessageRx(new[] { _messageId }).ToEnumerable().FirstOrDefault();
                    if (message == null)
                    {
                        this.Notification.OnSessionResult(this.Account, this.SessionType, new SessionResult { ErrorCodes = ProtocolErrorCodes.GetMessageOnLocal }, Trigger);
                        return;
                    }
                    // A body already on the device ends the task with success.
                    if (message.IsBodyReceived)
                    {
                        this.Notification.OnSessionResult(this.Account, this.SessionType, new SessionResult { ErrorCodes = ProtocolErrorCodes.None }, Trigger);
                        return;
                    }
                    if (!MImapTaskUtility.IsValidUser(this.Account, message))
                    {
                        this.Notification.OnSessionResult(this.Account, this.SessionType, new SessionResult { ErrorCodes = ProtocolErrorCodes.ExecuteInvalidUserMessage }, Trigger);
                        return;
                    }

                    // The body fetch sends no OnSessionStart of its own. Notifications during the
                    // fetch come through confirmer.ProtocolNotification.
                    if (!DRARINIX.MailCoreOperation.TryLock(() =>
                    {
                        using (var confirmer = new MImap(this.Account, MImapFileOperation.Purpose.RECEIVE_MESSAGE, this._tokenSource.Token, MImap.DBCacheOption.None))
                        {
                            confirmer.ProtocolNotification = this.Notification;
                            IMailerCoreHolder.GetInstance().ReceiveBody(confirmer, this.Account.ReceiveUserName, this.Account.ReceiveServerAddress, this._messageId);
                        }
                    }))
                    {
                        this.Notification.OnSessionResult(this.Account, this.SessionType, new SessionResult { ErrorCodes = ProtocolErrorCodes.ExecuteCancelBody }, Trigger);
                    }
                });
            }

            #endregion
        }

        /// <summary>
        /// メール送信実行クラス
        /// </summary>
        internal class SendMessageTask : ProtocolTask, ISendMessageProtocolTask
        {
            private const int MinResizableImageSize = 1024 * 50;  // 50KB

            /// <summary>
            /// The largest allowed total attachment size for this account. It is read once in the
            /// constructor and passed to each AttachmentImageResizer.
            /// </summary>
            private readonly int _maxAttachmentsSize;
            /// <summary>
            /// The cache option passed to the MImap used for sending. It defaults to None unless
            /// the factory supplies UseCacheForSendMsg.
            /// </summary>
            private readonly MImap.DBCacheOption _dbCacheOption;

            public long MessageId { get; }

            internal CommonDataStore DataStore { get; set; }

            /// <summary>
            /// メール送信クラスを作成する（コンストラクタ）
            /// </summary>
            /// <param name="account">アカウント</param>
            /// <param name="messageId"></param>
            /// <param name="trigger"></param>
            /// <param name="dbCacheOption"></param>
            internal SendMessageTask(IAccount account, long messageId, TriggerType trigger, MImap.DBCacheOption dbCacheOption = MImap.DBCacheOption.None) : base(account, SessionType.SendMessage, trigger)
            {
                this.MessageId = messageId;
                this._dbCacheOption = dbCacheOption;
                this.DataStore = new CommonDataStore();

                // The account's behavior is resolved from the container at construction. Building
                // a SendMessageTask therefore needs IAccountBehaviorResolver registered.
                var inputCheckBehavior = DependencyManager.Instance.Container.Resolve<IAccountBehaviorResolver>().Resolve(Account).SentMailInputCheckBehavior;
                this._maxAttachmentsSize = inputCheckBehavior.GetAttachmentSizeChecker().MaxValue;
            }

            /// <summary>
            /// メール送信クラスを作成する（コンストラクタ）
            /// </summary>
            /// <param name="account">アカウント</param>
            /// <param name="messageId"></param>
            internal SendMessageTask(IAccount account, long messageId, MImap.DBCacheOption dbCacheOption = MImap.DBCacheOption.None)
                : this(account, messageId, TriggerType.Other, dbCacheOption)
            {
            }

            #region オーバーライド メソッド

            /// <summary>
            /// メール送信の処理を行います。
            /// </summary>
            /// <returns>スレッド</returns>
            public override Task ExecuteAsyncImpl()
            {
                return Task.Run(async () =>
                {
                    // ネットワーク状態確認
                    var errorCode = await MImapTaskUtility.CanSendAndReceiveAsync(this.SessionType);
                    var resultErrorCode = errorCode;
                    if (resultErrorCode != ProtocolErrorCodes.None)
                    {
                        // CreateResult puts MessageId into the result, so even this early failure
                        // tells listeners which message did not go out.
                        this.Notification.OnSessionResult(this.Account, this.SessionType, this.CreateResult(resultErrorCode), Trigger);
                        return;
                    }

                    // メール送信ロック確認
                    if (!DRARINIX.MailCoreOperation.TryLock(() =>
                    {
                        // Attachments are resized before sending. Too-large attachments fail the
                        // send. A file that cannot be resized and a completed resize both
                        // continue, and the completed resize also shows a notice. Any other code
                        // gives Unknown, including the -1 for a missing message.
                        var resizeResult = ResizeAttachment(this.MessageId); switch (resizeResult)
                        {
                            case AttachmentImageResizerErrorCodes.ResizeNeedlessSizeAttachments:
                                resultErrorCode = ProtocolErrorCodes.SendMessageTooBigImageSizeAttachments;
                                break;

                            case AttachmentImageResizerErrorCodes.ResizeStopIfCannotResizeFile:
                                resultErrorCode = ProtocolErrorCodes.None;
                                break;

                            case AttachmentImageResizerErrorCodes.ResizeExecuted:
                                QLMessage.Show(DrarinixResources.ImageResizeResultSuccess);
                                resultErrorCode = ProtocolErrorCodes.None;
                                break;

                            default:
                                resultErrorCode = ProtocolErrorCodes.Unknown;
                                break;
                        }
                        // A resize failure is reported without OnSessionStart, and the lambda
                        // returns before any MImap is created.
                        if (resultErrorCode != ProtocolErrorCodes.None)
                        {
                            Notification.OnSessionResult(Account, SessionType, CreateResult(resultErrorCode), Trigger);
                            return;
                        }

                        this.Notification.OnSessionStart(this.Account, this.SessionType, Trigger);
                        // The MImap is set up for sending and uses the task's cache option, not
                        // None as in the receive tasks.
                        using (var confirmer = new MImap(this.Account, MImapFileOperation.Purpose.SEND_MESSAGE, this._tokenSource.Token, this._dbCacheOption))
                        {
                            confirmer.ProtocolNotification = this.Notification;

                            // The receive user name and the mail address are each passed twice, in
                            // the positions shown. Keep this argument order when changing the
                            // call.
                            IMailerCoreHolder.GetInstance().SendMessage( 
								confirmer,
								this.Account.ReceiveUserName,
								this.Account.ReceiveServerAddress,
								this.Account.MailAddress,
								this.Account.ReceiveUserName,
								this.Account.MailAddress,
								this.MessageId);
                        }

                    }))
                    {
                        // A false return from TryLock is reported with the send-specific cancel
                        // code and the message id.
                        this.Notification.OnSessionResult(this.Account, this.SessionType, this.CreateResult(ProtocolErrorCodes.ExecuteCancelMessageSend), Trigger);
                    }

                });
            }

            #endregion

            /// <summary>
            /// Virtual so that a subclass can supply a different IAttachmentImageResizer. The
            /// default uses this task's data store, account and size limit.
            /// </summary>
            internal virtual IAttachmentImageResizer NewAttachmentImageResizer(IMessage message)
            {
                return new AttachmentImageResizer(this.DataStore, message, Account, this._maxAttachmentsSize);
            }

            /// <summary>
            /// Example: for message 42 with no local copy, the cast -1 matches no named case, so
            /// ExecuteAsyncImpl maps it to Unknown and reports MsgIds [42].
            /// </summary>
            internal virtual AttachmentImageResizerErrorCodes ResizeAttachment(long msgId)
            {
                var m = new List<long> { msgId };
                var msg = DataStore.GetMessageRx(m).ToEnumerable().ToList().FirstOrDefault();
                if (msg == null)
                {
                    return (AttachmentImageResizerErrorCodes)(-1);
                }
                var imageResizer = NewAttachmentImageResizer(msg);

                // Blocks on the async resize through TaskUtil.GetResult. This runs inside the
                // TryLock action, so the lock is held while images are resized.
                return TaskUtil.GetResult<AttachmentImageResizerErrorCodes>(() => imageResizer.ResizeAttachments());
            }

            /// <summary>
            /// Every send result built here carries the single MessageId, so listeners can match
            /// results to messages.
            /// </summary>
            internal ISessionResult CreateResult(ProtocolErrorCodes codes)
            {
                var result = new SessionResult();
                result.MsgIds = new[] { MessageId };
                result.ErrorCodes = codes;
                return result;
            }

        }

        /// <summary>
        /// 迷惑メール報告作業クラス
        /// </summary>
        internal class ReportJunkMessagesTask : ProtocolTask
        {
            #region プロパティ

            /// <summary>
            /// The messages to report. Null is allowed when counting, where it gives a TotalCount
            /// of 0.
            /// </summary>
            long[] _messageIds { get; }
            /// <summary>
            /// The store used for the owner check. It can be injected through the constructor, and
            /// defaults to a new CommonDataStore.
            /// </summary>
            CommonDataStore _dataStore;
            #endregion
            #region コンストラクタ

            /// <summary>
            /// タスクを初期化します。
            /// </summary>
            /// <param name="account">実行するアカウント</param>
            /// <param name="messageIds">メール ID 配列</param>
            /// <param name="trigger"></param>
            internal ReportJunkMessagesTask(IAccount account, long[] messageIds, TriggerType trigger, CommonDataStore dataStore = null) : base(account, SessionType.JunkSendMessage, trigger)
            {
                this._messageIds = messageIds;
                _dataStore = dataStore ?? new CommonDataStore();
            }

            /// <summary>
            /// タスクを初期化します。
            /// </summary>
            /// <param name="account">実行するアカウント</param>
            /// <param name="messageIds">メール ID 配列</param>
            internal ReportJunkMessagesTask(IAccount account, long[] messageIds) : this(account, messageIds, TriggerType.Other) { }


            #endregion
            #region オーバーライド メソッド

            /// <summary>
            /// 迷惑メール報告の処理を行います。
            /// </summary>
            /// <returns>スレッド</returns>
            public override Task ExecuteAsyncImpl()
            {
                return Task.Run(async () =>
                {
                    var errorCode = await MImapTaskUtility.CanSendAndReceiveAsync(this.SessionType);
                    if (errorCode != ProtocolErrorCodes.None)
                    {
                        this.Notification.OnSessionResult(this.Account, this.SessionType, new SessionResult { ErrorCodes = errorCode }, Trigger);
                        return;
                    }
                    // Every message the store returns for these ids must pass the owner check. One
                    // mismatch rejects the whole batch.
                    if (!await MImapTaskUtility.IsValidUser(_dataStore, this.Account, _messageIds))
                    {
                        this.Notification.OnSessionResult(this.Account, this.SessionType, new SessionResult { ErrorCodes = ProtocolErrorCodes.ExecuteInvalidUserMessage }, Trigger);
                        return;
                    }

                    if (!DRARINIX.MailCoreOperation.TryLock(() =>
                    {
                        this.Notification.OnSessionStart(this.Account, this.SessionType, Trigger);
                        using (MImap confirmer = new MImap(this.Account, MImapFileOperation.Purpose.SEND_MESSAGE, this._tokenSource.Token, MImap.DBCacheOption.None))
                        {
                            confirmer.ProtocolNotification = this.Notification;
                            // Unlike the other tasks, this call passes SendServerAddress, not
                            // ReceiveServerAddress. A negative return is treated as a core
                            // failure.
                            int errorExceptAttach = IMailerCoreHolder.GetInstance().ReportJunkMsgs(confirmer, this.Account.ReceiveUserName, this.Account.SendServerAddress, this._messageIds, this.Account.MailAddress);
                            // Example: 3 ids and a return of -1 give ExecuteReportJunkFromCore
                            // with TotalCount 3, SuccessCount 0 and no MsgIds. A return of 0 or
                            // more sends no result from this task.
                            if (errorExceptAttach < 0)
                            {
                                var result = new SessionResult
                                {
                                    ErrorCodes = ProtocolErrorCodes.ExecuteReportJunkFromCore,
                                    TotalCount = (this._messageIds == null) ? 0 : this._messageIds.Length,
                                    SuccessCount = 0,
                                    MsgIds = new long[0]
                                };
                                this.Notification.OnSessionResult(this.Account, this.SessionType, result, Trigger);
                            }
                        }
                    }))
                    {
                        // A false return from TryLock gives a result with the same shape, but with
                        // the junk-report cancel code.
                        var result = new SessionResult
                        {
                            ErrorCodes = ProtocolErrorCodes.ExecuteCancelReportJunk,
                            TotalCount = (this._messageIds == null) ? 0 : this._messageIds.Length,
                            SuccessCount = 0,
                            MsgIds = new long[0]
                        };
                        this.Notification.OnSessionResult(this.Account, this.SessionType, result, Trigger);
                    }
                });
            }
            #endregion
        }
    }
}

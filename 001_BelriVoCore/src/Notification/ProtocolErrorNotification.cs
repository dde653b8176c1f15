/*
 * Turns protocol session events into platform notifications. When a receive or sync session
 * started by the app begins, it cancels the account's three kinds of receive-failure
 * notifications. When a session fails, IsNeedNotification decides whether to report it, and
 * InitializeBuilder picks the notification type, title and message. New-message and body-received
 * events show a notification for each message found in inbox or user-made folders. The platform
 * notification service is resolved from the DependencyManager container on each call, and the data
 * store comes from the constructor.
 */
using Unity;
using System;
using System.Linq;
using System.Text;
using BelriVo.Core.Common;
using BelriVo.Core.Common.Contacts;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Protocol;
using BelriVo.Core.Resources;
using Environment = System.Environment;

namespace BelriVo.Core.Notification
{
    /// <summary>
    /// プロトコルの呼び出し契機に関する拡張メソッド
    /// </summary>
    internal static class TriggerTypeReceiveExtension
    {
        /// <summary>
        /// 受信データ含む同期以外のエラー通知が必要か否か
        /// </summary>
        /// <param name="self"></param>
        /// <returns></returns>
        internal static bool IsNeedReceivingErrorNotification(this TriggerType self)
        {
            // Only the two application triggers return true; the listed system triggers and any
            // value not listed return false.
            switch (self)
            {
                case TriggerType.ApplicationOperation:
                case TriggerType.ApplicationPeriodicCheckNewMessages:
                    return true;
                case TriggerType.ApplicationOperationWithoutNotification:
                case TriggerType.SystemNativeOperation:
                case TriggerType.SystemNativeRetryOperation:
                case TriggerType.SystemNativeRadioWakeUpReception:
                case TriggerType.SystemNativeOperationSunChasers:
                case TriggerType.SystemNativeInternalOperation:
                    return false;
            }
            return false;
        }
    }

    /// <summary>
    /// プロトコルのエラー処理をハンドリングするクラス
    /// </summary>
    public class ProtocolErrorNotification : IProtocolNotification
    {
        /// <summary>
        /// データストアへのアクセッサ
        /// </summary>
        CommonDataStore Store { get; }

        /// <summary>
        /// This tag is declared but not used by any method here.
        /// </summary>
        private const string LOG_TAG = "ProtocolErrorNotification";
        
        /// <summary>
        /// <see cref="ProtocolErrorNotification"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        public ProtocolErrorNotification()
        {
            // The public constructor creates its own CommonDataStore.
            Store = new CommonDataStore();
        }

        /// <summary>
        /// 指定した CommonDataStore を使用して、<see cref="ProtocolErrorNotification"/> クラスのインスタンスを初期化します。
        /// このクラスの初期化はテストで使用されることを想定しています。
        /// アプリケーションコードでは使用しないこと。
        /// </summary>
        /// <param name="store">データストアへのアクセッサ</param>
        internal ProtocolErrorNotification(CommonDataStore store)
        {
            // This constructor takes the store from the caller instead of creating one.
            Store = store;
        }

        /// <summary>
        /// セッション開始時のフック
        /// </summary>
        /// <param name="account">対象のアカウント</param>
        /// <param name="sessionType">ハンドリング対象のセッション</param>
        /// <param name="trigger">プロトコルをキックした機能呼び出しの契機</param>
        public void OnSessionStart(IAccount account, SessionType sessionType, TriggerType trigger)
        {
            // Only new-message receive, old-message receive, folder sync and server-to-client
            // sessions clear stale error notifications; other session types do nothing here.
            switch (sessionType)
            {
                case SessionType.RECEIVE_NEW_MESSAGE:
                case SessionType.RECEIVE_OLD_MESSAGE:
                case SessionType.SYNC_FOLDERS:
                case SessionType.SERVER_TO_CLIENT:
                    // Notifications are cleared only when the same trigger rule that allows
                    // receive-error notifications applies, so triggers that would not notify also
                    // do not cancel.
                    if (trigger.IsNeedReceivingErrorNotification())
                    {
                        // 通知済みの可能性があるエラー通知は消す
                        var platformNotificationService = DependencyManager.Instance.Container.Resolve<IPlatformNotificationService>();
                        // Each cancel is given a container that carries only the notification type
                        // and the account.
                        var builder = new NotificationContainerBuilder(NotificationType.ReceivedFail).Account(account);
                        platformNotificationService.Cancel(builder.Build());
                        var builderCommunicationRestriction = new NotificationContainerBuilder(NotificationType.ReceivedFailByCommunicationRestriction).Account(account);
                        platformNotificationService.Cancel(builderCommunicationRestriction.Build());
                        var builderServerConnection = new NotificationContainerBuilder(NotificationType.ReceivedFailByServerConnection).Account(account);
                        platformNotificationService.Cancel(builderServerConnection.Build());
                    }
                    // All four session cases share this single block.
                    break;
            }
        }

        /// <summary>
        /// セッションの進捗状況を通知するフック
        /// </summary>
        /// <param name="account">対象のアカウント</param>
        /// <param name="sessionType">ハンドリング対象のセッション</param>
        /// <param name="progress">現在の進行度</param>
        public void OnSessionProgress(IAccount account, SessionType sessionType, SessionProgress progress)
        {
            //do nothing
        }

        /// <summary>
        /// セッションの結果を通知するフック
        /// </summary>
        /// <param name="account">対象のアカウント</param>
        /// <param name="sessionType">ハンドリング対象のセッション</param>
        /// <param name="result">セッションの結果</param>
        /// <param name="trigger">プロトコルをキックした機能呼び出しの契機</param>
        public void OnSessionResult(IAccount account, SessionType sessionType, ISessionResult result, TriggerType trigger)
        {
            // OK is filtered out here before the finer checks in IsNeedNotification.
            if (result.ErrorCodes != ProtocolErrorCodes.OK && IsNeedNotification(sessionType, result, trigger))
            {
                // The builder is null for session types that InitializeBuilder does not handle.
                var builder = CreateBuilder(account, sessionType, result, trigger);
                // A null builder means no notification is shown for this session type.
                if (builder != null)
                {
                    // The service is resolved only when there is something to show.
                    IPlatformNotificationService platformNotificationService = DependencyManager.Instance.Container.Resolve<IPlatformNotificationService>();
                    platformNotificationService.Show(builder.Build());
                }
            }
        }

        /// <summary>
        /// セッション中断時に呼ばれるフック
        /// </summary>
        /// <param name="account">対象のアカウント</param>
        /// <param name="sessionType">ハンドリング対象のセッション</param>
        /// <param name="trigger">プロトコルをキックした機能呼び出しの契機</param>
        public void OnSessionInterrupt(IAccount account, SessionType sessionType, TriggerType trigger)
        {
            //do nothing
        }

        /// <summary>
        /// 通知が必要かどうかを判定します。
        /// </summary>
        /// <param name="sessionType">セッションタイプ</param>
        /// <param name="result">セッション結果</param>
        /// <returns>通知が必要かどうか</returns>
        internal bool IsNeedNotification(SessionType sessionType, ISessionResult result, TriggerType trigger)
        {
            // The order of checks matters. Success codes come first, then authentication failures,
            // which always notify whatever the session or trigger, then the send-retry rule, and
            // then cancellation.
            if(IsSuccessErrorCode(result.ErrorCodes))
            {
                return false;
            }

            // Authentication failures notify even for triggers that
            // IsNeedReceivingErrorNotification would silence.
            if(IsPermanentErrorCode(result.ErrorCodes))
            {
                return true;
            }

            // Send sessions return inside this branch, so the trigger never affects whether a send
            // error is reported.
            if (sessionType == SessionType.SEND_MESSAGE)
            {
                // A send that is already queued for automatic retry stays silent; any other send
                // failure is reported.
                if (IsRetryableSendMessageResult(result)) // 送信の自動リトライ対象はエラー通知をしない
                {
                    return false;
                }
                else
                {
                    return true; // 送信の自動リトライ対象外はエラー通知する
                }                
            }
            else
            {
                // Cancellation is silent for every non-send session; a cancelled send is decided
                // by the retry rule above.
                if (result.ErrorCodes == ProtocolErrorCodes.CANCEL)
                {
                    return false;
                }
            }

            // For the remaining receive-side errors, the trigger decides.
            return trigger.IsNeedReceivingErrorNotification();
        }
        
        private bool IsSuccessErrorCode(ProtocolErrorCodes errorCode)
        {
            // RECEIVE_NO_NEW_MAIL counts as success, so finding no new mail is never reported.
            if (errorCode == ProtocolErrorCodes.OK ||
                errorCode == ProtocolErrorCodes.RECEIVE_NO_NEW_MAIL)
            {
                return true;
            }
            return false;
        }
        
        private bool IsPermanentErrorCode(ProtocolErrorCodes errorCode)
        {
            // These two authentication codes, one for receive and one for send, are the only ones
            // treated as permanent.
            if (errorCode == ProtocolErrorCodes.RECEIVE_IMAP_AUTH_USER_PW_ERROR ||
                errorCode == ProtocolErrorCodes.SEND_IMAP_AUTH_USER_PW_ERROR)
            {
                return true;
            }
            return false;
        }

        private bool IsRetryableSendMessageResult(ISessionResult result)
        {
            // Only the first message id is used; a null or empty list gives null.
            long? msgId = result.MsgIds?.FirstOrDefault();

            // A missing id or an id of 0 means the send is treated as not retryable, so it is
            // reported.
            if (msgId != null && msgId != 0)
            {
                // This blocks on the asynchronous store query through TaskUtil.GetResult.
                var srs = TaskUtil.GetResult(() => Store.GetAllAutoReSendInfoAsync());
                
                // A send counts as retryable only if a Send-type auto-resend entry exists for that
                // id with RetryCount above 1. For example, an entry with RetryCount 1 gives false,
                // so the error is reported.
                return srs.Any(arg => arg.SendType == AutoReSendType.Send && arg.RetryCount > 1 && arg.MessageId ==  msgId);
            }
            return false;
        }

        /// <summary>
        /// 汎用エラーを出す通知の組み立てを行います。
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="sessionType">セッションタイプ</param>
        /// <param name="result">セッション結果</param>
        /// <returns>作成された通知ビルダー</returns>
        internal static NotificationContainerBuilder CreateBuilder(IAccount account, SessionType sessionType, ISessionResult result, TriggerType trigger)
        {
            // A null result means the session type is not one that produces an error notification.
            var builder = InitializeBuilder(sessionType, result.ErrorCodes, trigger);
            // The account is set only when a builder exists.
            builder?.Account(account);

            return builder;
        }

        /// <summary>
        /// 通知の初期化
        /// </summary>
        /// <param name="sessionType">セッションタイプ</param>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>作成されたビルダー</returns>
        static internal NotificationContainerBuilder InitializeBuilder(SessionType sessionType, Protocol.ProtocolErrorCodes errorCode, TriggerType trigger)
        {
            // The builder stays null for session types outside both case groups.
            NotificationContainerBuilder builder = null;
            // The receive-side sessions and SEND_MESSAGE each get their own notification types and
            // titles.
            switch (sessionType)
            {
                case SessionType.RECEIVE_NEW_MESSAGE:
                case SessionType.RECEIVE_OLD_MESSAGE:
                case SessionType.RECEIVE_BODY:
                case SessionType.RECEIVE_CHOICE:
                case SessionType.RECEIVE_ATTACHMENT:
                case SessionType.RECEIVE_ALL_DATA:
                case SessionType.SEARCH_MESSAGES:
                case SessionType.DELETE_ALL_MESSAGES:
                case SessionType.RECEIVE_ALL_MESSAGES:
                case SessionType.SERVER_TO_CLIENT:
                case SessionType.REPORT_JUNK_MESSAGE:
                case SessionType.SYNC_FOLDERS:
                case SessionType.FETCH_ALL_PARTS:
                case SessionType.CLIENT_TO_SERVER:
                    // When background communication is restricted, that takes priority over the
                    // actual error. The code is replaced so the content explains the restriction
                    // instead.
                    if (new BackgroundCommunicationRestriction().IsRestricted())
                    {
                        // Replacing the code changes the message that is produced at the end of
                        // this method.
                        errorCode = ProtocolErrorCodes.RECEIVE_RESTRICTED;
                        builder = new NotificationContainerBuilder(NotificationType.ReceivedFailByCommunicationRestriction);
                    }
                    else if (errorCode == ProtocolErrorCodes.RECEIVE_IMAP_AUTH_NO ||
                             errorCode == ProtocolErrorCodes.RECEIVE_IMAP_RESPONSE_NO)
                    {
                        // IMAP authentication NO and response NO errors get the separate
                        // server-connection type, which OnSessionStart also cancels.
                        builder = new NotificationContainerBuilder(NotificationType.ReceivedFailByServerConnection);
                    }
                    else
                    {
                        // All other receive-side errors use the general receive-failure type.
                        builder = new NotificationContainerBuilder(NotificationType.ReceivedFail);
                    }
                    // A junk-report session uses the other-error title, and every other session in
                    // this group uses the receive-error title.
                    builder.Title(sessionType == SessionType.REPORT_JUNK_MESSAGE ? AppCoreResources.NotificationTitleOtherError : AppCoreResources.NotificationTitleReceiveError);
                    break;
                case SessionType.SEND_MESSAGE:
                    // The send case makes the same restriction check, but with send-specific codes
                    // and types.
                    if (new BackgroundCommunicationRestriction().IsRestricted())
                    {
                        // The replaced code changes the content message produced at the end of
                        // this method.
                        errorCode = ProtocolErrorCodes.SEND_RESTRICTED;
                        builder = new NotificationContainerBuilder(NotificationType.SentFailByCommunicationRestriction);
                    }
                    else
                    {
                        // Any send error without a restriction uses the general send-failure type.
                        builder = new NotificationContainerBuilder(NotificationType.SentFail);
                    }
                    // Both send types get the same title.
                    builder.Title(AppCoreResources.NotificationTitleSendError);
                    break;
            }
            
            // The content is built from the code, which may have been replaced, together with the
            // session type; the priority is always High.
            builder?.Content(errorCode.GetErrorMessage(sessionType)).Priority(NotificationPriority.High);
            // The caller is left to add the account.
            return builder;
        }

        /// <summary>
        /// 新着メッセージが存在しているか。
        /// </summary>
        /// <param name="account">新着メッセージがあるアカウント</param>
        /// <param name="sessionType">セッションタイプ</param>
        /// <param name="folder">新着メッセージがあるフォルダ</param>
        /// <param name="messageIds">新着メッセージリスト</param>
        public void OnNewMessages(IAccount account, SessionType sessionType, IFolder folder, System.Collections.Generic.IList<long> messageIds, TriggerType trigger)
        {
            // Only this trigger suppresses new-message notifications; every other trigger
            // continues.
            if (trigger == TriggerType.ApplicationOperationWithoutNotification)
            {
                return;
            }
            // Only inbox and user-made folders produce notifications.
            if (folder.FolderType == FolderType.Inbox || folder.FolderType == FolderType.UserMade)
            {
                // 新着通知を表示する
                IPlatformNotificationService platformNotificationService = DependencyManager.Instance.Container.Resolve<IPlatformNotificationService>();
                // The callback runs for each message that GetMessageRx emits, so several messages
                // can each show their own notification.
                Store.GetMessageRx(messageIds).Subscribe(message =>
                {
                    // Only unread messages of the Mixed kind are shown; read ones and other kinds
                    // are skipped.
                    if (!message.Read && message.MessageKind == MessageKind.Mixed)
                    {
                        // SubInfo uses account?.MailAddress, so a null account gives null SubInfo
                        // instead of failing at this step.
                        var builder = new NotificationContainerBuilder(NotificationType.NewMessage)
                            .Account(account)
                            .Folder(folder)
                            .Priority(NotificationPriority.High)
                            .Title(GetTitleTextAtNewMessage(message))
                            .Content(GetContentTextAtNewMessage(message, account))
                            .SubInfo(account?.MailAddress)
                            .ReceivedDate(message.Date)
                            .FromAddress(message.From.Address)
                            .MessageId(message.MessageId);
                        // One Show call is made for each qualifying message.
                        platformNotificationService.Show(builder.Build());
                    }
                });
            }
        }

        /// <summary>
        /// The text is the subject, a line break and the body preview. For example, "Hi" and "See
        /// you" give "Hi", Environment.NewLine, and then "See you".
        /// </summary>
        internal string GetContentTextAtNewMessage(IMessage message, IAccount account)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(message.Subject);
            // Environment.NewLine gives the platform's line break.
            builder.Append(Environment.NewLine).Append(message.BodyPreview);
            return builder.ToString();
        }

        internal string GetTitleTextAtNewMessage(IMessage message)
        {
            // The display name from the contacts cache wins over the sender's own display name,
            // and the bare address is the last fallback.
            ContactsCache contactsCache = DependencyManager.Instance.Container.Resolve<ContactsCache>();
            IContact contact = contactsCache.FindContactByMailAddress(message.From.Address);
            // A contact that is missing or has an empty name falls through to the next choice.
            if (!string.IsNullOrEmpty(contact?.DisplayName))
            {
                return contact.DisplayName;
            }
            // An empty display name on the message also falls through, to the address.
            if (!string.IsNullOrEmpty(message.From.DisplayName))
            {
                return message.From.DisplayName;
            }
            return message.From.Address;
        }

        /// <summary>
        /// 旧メッセージの同期期間が決定した。
        /// </summary>
        /// <param name="account">account</param>
        /// <param name="sessionType">sessionType</param>
        /// <param name="folder">folder</param>
        /// <param name="determinedPeriodStart">determinedPeriodStart</param>
        public void OnOldMessageSyncPeriodDetermined(IAccount account, SessionType sessionType, IFolder folder, System.DateTime determinedPeriodStart)
        {
        }

        /// <summary>
        /// 本文を受信した。
        /// </summary>
        /// <param name="account">account</param>
        /// <param name="sessionType">セッションタイプ</param>
        /// <param name="folder">フォルダ情報</param>
        /// <param name="messageId">メッセージID</param>
        public void OnBodyReceived(IAccount account, SessionType sessionType, IFolder folder, long messageId)
        {
            // The folder filter matches OnNewMessages, but there is no trigger, read-state or kind
            // check, so every emitted message is shown.
            if (folder.FolderType == FolderType.Inbox || folder.FolderType == FolderType.UserMade)
            {
                // The service is resolved only once a folder qualifies.
                IPlatformNotificationService platformNotificationService = DependencyManager.Instance.Container.Resolve<IPlatformNotificationService>();

                // 新着通知を表示する
                Store.GetMessageRx(new []{messageId}).Subscribe(message =>
                {
                    // IsBodyReceiveNotification(true) marks this notification as coming from body
                    // receipt. The account is dereferenced directly for SubInfo, so it must not be
                    // null here.
                    var builder = new NotificationContainerBuilder(NotificationType.NewMessage)
                        .Account(account)
                        .Folder(folder)
                        .Priority(NotificationPriority.High)
                        .Title(GetTitleTextAtNewMessage(message))
                        .Content(GetContentTextAtNewMessage(message, account))
                        .SubInfo(account.MailAddress)
                        .MessageId(message.MessageId)
                        .IsBodyReceiveNotification(true)
                        .ReceivedDate(message.Date)
                        .FromAddress(message.From.Address);
                    // This shows one notification for the single requested message id.
                    platformNotificationService.Show(builder.Build());
                });
            }
        }
        
        /// <summary>
        /// チェック処理で更新対象リストを作成した
        /// </summary>
        /// <param name="account">account</param>
        /// <param name="sessionType">セッションタイプ</param>
        /// <param name="folder">folder</param>
        /// <param name="trigger">trigger</param>
        public void OnRequestBodyStructure(IAccount account, SessionType sessionType, IFolder folder, TriggerType trigger)
        {
        }

        /// <summary>
        /// FETCH BODYSTRUCTUREが完了した
        /// </summary>
        /// <param name="account">account</param>
        /// <param name="sessionType">セッションタイプ</param>
        /// <param name="folder">folder</param>
        /// <param name="trigger">trigger</param>
        public void OnBodyStructureReceived(IAccount account, SessionType sessionType, IFolder folder, TriggerType trigger)
        {
        }

        /// <summary>
        /// undownloaded_message_listをbodyの受信対象とした
        /// </summary>
        /// <param name="account">account</param>
        /// <param name="sessionType">セッションタイプ</param>
        /// <param name="folder">folder</param>
        /// <param name="trigger">trigger</param>
        public void OnRequestAllParts(IAccount account, SessionType sessionType, IFolder folder, TriggerType trigger)
        {
        }

        /// <summary>
        /// チェック処理で更新対象リストを作成した
        /// </summary>
        /// <param name="account">account</param>
        /// <param name="folders">現在取得メッセージが格納されているフォルダーリスト</param>
        /// <param name="trigger">trigger</param>
        public void OnRequestCheckNewMessage(IAccount account, System.Collections.Generic.IList<IFolder> folders, TriggerType trigger)
        {
        }
    }
}

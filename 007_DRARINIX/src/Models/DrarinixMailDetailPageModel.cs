/*
 * Lets the mail detail page report the shown message as junk. The page first decides whether
 * reporting is allowed, then passes the message id to ProtocolTaskManager together with a
 * ReportJunkMessageNotification. That notification ignores every protocol callback except the
 * session result. When a ReportJunkMessages session ends, it shows one success or error message.
 */
using BelriVo.Core;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.ProfileIcon;
using Prism.Navigation;
using Reactive.Bindings;
using System;
using System.Reactive.Disposables;
using BelriVo.Core.Protocol;
using DRARINIX.Resources;
using DRARINIX.Utility;
using BelriVo.Core.UI.Dependency;

namespace DRARINIX.Models
{
    /// <summary>
    /// KDDIメール詳細PageModelクラス
    /// </summary>
    public class DrarinixMailDetailPageModel : MailDetailPageModel
    {
        /// <summary>
        /// Every argument is passed to the base class unchanged. No state of its own is added.
        /// </summary>
        public DrarinixMailDetailPageModel(long messageId, CommonDataStore dataStore, IProfileIconProvider iconProvider,  IFolderDisplayResolver folderDisplayResolver)
            :base(messageId, dataStore, iconProvider, folderDisplayResolver)
        {
        }

        /// <summary>
        /// 迷惑メール報告できる状態か返す
        /// </summary>
        /// <returns>メニュー表示状態</returns>
        public override bool CanReportJunkMessage()
        {
            // Until both the message and its account are loaded, the report menu stays hidden and
            // ReportJunkMessageUtil is not called.
            if (Message == null || Account == null)
            {
                return false;
            }
            // Whether reporting is allowed is left entirely to the shared utility, which the group
            // page also uses.
            return ReportJunkMessageUtil.CanReportJunkMessages(Message, Account);
        }

        /// <summary>
        /// 迷惑メール報告処理を行う
        /// </summary>
        public override void ReportJunkMessage()
        {
            // Only this page's message id is reported. The outcome does not come back here:
            // ReportJunkMessageNotification shows it when the session ends.
            ProtocolTaskManager.ReportJunkMessages(Account, new[] { MessageId }, new ReportJunkMessageNotification());
        }
    }

    /// <summary>
    /// 迷惑メール報告のProtocolNotificationクラス
    /// </summary>
    public class ReportJunkMessageNotification : IProtocolNotification
    {
        /// <inheritDoc />
        public void OnSessionStart(IAccount account, SessionType sessionType, TriggerType trigger)
        {
        }

        /// <inheritDoc />
        public void OnSessionProgress(IAccount account, SessionType sessionType, SessionProgress progress)
        {
        }

        /// <inheritDoc />
        public void OnSessionResult(IAccount account, SessionType sessionType, ISessionResult result, TriggerType trigger)
        {
            // Every other session type falls through the switch and does nothing.
            switch (sessionType)
            {
                // 迷惑メール報告以外は検知対象外
                case SessionType.ReportJunkMessages:
                    {
                        // The error text is the default. It is replaced only when the checks below
                        // pass.
                        var message = DrarinixResources.MailDetailPageSpamMailResultError;
                        // Success needs no error codes and a success count equal to the total
                        // count. For example, 3 messages with 2 successes shows the error text.
                        if (result.ErrorCodes == ProtocolErrorCodes.None &&
                            result.TotalCount == result.SuccessCount)
                        {
                            message = DrarinixResources.MailDetailPageSpamMailResultSuccess;
                        }

                        // The message is shown once per finished report session.
                        QLMessage.Show(message);
                    }
                    break;
            }
        }

        /// <inheritDoc />
        public void OnSessionInterrupt(IAccount account, SessionType sessionType, TriggerType trigger)
        {
        }

        /// <inheritDoc />
        public virtual void OnNewMessages(IAccount account, SessionType sessionType, IFolder folder, System.Collections.Generic.IList<long> messageIds, TriggerType trigger)
        {
        }

        /// <inheritDoc />
        public void OnOldMessageSyncPeriodDetermined(IAccount account, SessionType sessionType, IFolder folder, DateTime determinedPeriodStart)
        {
        }

        /// <inheritDoc />
        public void OnBodyReceived(IAccount account, SessionType sessionType, IFolder folder, long messageId)
        {
        }

        /// <inheritDoc />
        public void OnBodyStructureReceived(IAccount account, SessionType sessionType, IFolder folder, TriggerType trigger)
        {
        }

        /// <inheritDoc />
        public void OnRequestBodyStructure(IAccount account, SessionType sessionType, IFolder folder, TriggerType trigger)
        {
        }

        /// <inheritDoc />
        public void OnRequestAllParts(IAccount account, SessionType sessionType, IFolder folder, TriggerType trigger)
        {
        }

        /// <summary>
        /// Like the other callbacks apart from OnSessionResult, this one ignores its arguments.
        /// </summary>
        public void OnRequestCheckNewMessage(IAccount account, System.Collections.Generic.IList<IFolder> folders, TriggerType trigger)
        {
        }
    }
}

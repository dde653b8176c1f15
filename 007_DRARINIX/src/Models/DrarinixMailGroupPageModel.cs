/*
 * Mail group list page. It sets the tab title and binds the visibility of the select-all icon and
 * the spam report menu to selection mode. It turns auto-trash mode on when the first stored
 * account has a removal period. Spam reporting runs in a fixed order: selected items are turned
 * into messages, filtered by a per-account check, and reported in one call under the primary
 * account. The selection is then deleted. The same AccountManager field serves every account
 * lookup.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using BelriVo.Core;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using BelriVo.Core.UI.Models;
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;
using BelriVo.Core.UI.ProfileIcon;
using DRARINIX.Resources;
using DRARINIX.Common.Account;
using DRARINIX.Utility;

namespace DRARINIX.Models
{
    /// <summary>
    /// KDDIメールグループページのModelクラス
    /// </summary>
    public class DrarinixMailGroupPageModel : MailGroupPageModel
    {
        /// <summary>
        /// A removal period of 0 days means automatic removal is off. Any positive number of days
        /// turns auto-trash mode on.
        /// </summary>
        private const int PeriodRemoveDaysIsOff = 0;


        #region Properties

        /// <summary>
        /// Stops a second Dispose call from disposing the properties again.
        /// </summary>
        private bool _disposed { get; set; }

        /// <summary>
        /// タブタイトル
        /// </summary>
        public override ReactiveProperty<string> TabTitle { get; } =
            new ReactiveProperty<string>(
                DrarinixResources.MailGroupListPageTabTitle,
                ReactivePropertyMode.DistinctUntilChanged);

        #endregion

        /// <summary>
        /// Shared by the auto-trash check, the per-message account lookups and the primary account
        /// lookup. It is protected internal, so it can be replaced.
        /// </summary>
        protected internal AccountManager AccountManager = new AccountManager();

        public DrarinixMailGroupPageModel() : base()
        {
            // Both constructors call Initialize, so the visibility properties exist whichever
            // constructor is used.
            Initialize();
        }

        // UnitTest用コンストラクタ
        public DrarinixMailGroupPageModel(IProfileIconProvider provider) : base(provider)
        {
            Initialize();
        }

        internal void Initialize()
        {
            // Both properties follow IsSelectionMode and start at false. DistinctUntilChanged
            // drops repeated values.
            IsSelectAllIconVisible = IsSelectionMode.ToReactiveProperty(
                                         false,
                                         ReactivePropertyMode.DistinctUntilChanged);

            IsSpamReportMenuVisible = IsSelectionMode.ToReactiveProperty(
                                          false,
                                          ReactivePropertyMode.DistinctUntilChanged);
        }

        /// <summary>
        /// 自動削除モード切替を設定（メールグループに流すアカウント情報を設定）
        /// </summary>
        protected override async void SetAutoMoveToTrashMode()
        {
            // Here the first account returned by GetAllAccountAsync is treated as the primary one.
            // With no accounts, the mode is left as it is.
            var primaryAccount = (await AccountManager.GetAllAccountAsync()).FirstOrDefault();
            if (primaryAccount != null)
            {
                // The |= can only switch the mode on. For example, RemovePeriodDays 7 sets it to
                // true, while 0 leaves the current value unchanged.
                IsAutoMoveToTrashMode |= primaryAccount.RemovePeriodDays > PeriodRemoveDaysIsOff;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (_disposed) return;
            // The flag is set before any disposing, so a repeated call returns early.
            _disposed = true;
            if (disposing)
            {
                // Managed properties are released only when disposing is true.
                IsSelectAllIconVisible.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 選択中のアイテムを迷惑メール報告する
        /// </summary>
        /// <returns>報告できた場合は<c>true</c></returns>
        public override async Task<bool> SpamReportAsync()
        {
            var items = GetSelectedItems();
            // An empty selection returns false without touching the server or the selection.
            if (!items.Any())
            {
                return false;
            }
            var reportMessages = Accessor.GetMessagesToMailGroup(items);
            var reportItems = await GetReportJunkMessagesAsync(reportMessages);
            // If none of the selected messages can be reported, the result is false and the
            // selection is kept.
            if (!reportItems.Any())
            {
                return false;
            }

            // Every id is reported under the primary account, whatever account each message came
            // from.
            IAccount primaryAccount = await DrarinixAccountManager.GetPrimaryAccountAsync(AccountManager);
            // The report call runs on a worker thread. Its outcome is shown by
            // ReportJunkMessageNotification, not through this method's return value.
            await Task.Run(() =>
            {
                ProtocolTaskManager.ReportJunkMessages(
                    primaryAccount,
                    reportItems.ToArray(),
                    new ReportJunkMessageNotification());
            });
            // The selected items are removed once the report has been issued. The method then
            // returns true whatever the server later answers.
            DeleteSelectedItems();
            return true;
        }

        /// <summary>
        /// メッセージ情報を確認し、迷惑メール報告できるメッセージのIDを返します。
        /// </summary>
        /// <returns>迷惑メール報告できるメッセージのID</returns>
        /// <param name="messages">メッセージリスト</param>
        internal async Task<IList<long>> GetReportJunkMessagesAsync(IList<IMessage> messages)
        {
            // Ids keep the order of the input messages. Messages that fail the check are dropped
            // silently.
            List<long> messageIds = new List<long>();
            foreach (IMessage message in messages)
            {
                // Each message's own account is looked up one at a time, and each lookup is
                // awaited before the next message.
                IAccount account = await AccountManager.GetAccount(message.AccountId);
                if (ReportJunkMessageUtil.CanReportJunkMessages(message, account))
                {
                    messageIds.Add(message.MessageId);
                }
            }
            return messageIds;
        }
    }
}

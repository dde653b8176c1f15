/*
 * Adds the same selection-driven visibility flags and spam reporting to the mail search result
 * page. Search results can mix accounts, so GetReportJunkMessagesTask looks up each message's own
 * account before checking eligibility. The report is then sent through the primary account.
 * Dispose releases _disposable once, guarded by Disposed.
 */
using BelriVo.Core;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Models;
using DRARINIX.Common.Account;
using DRARINIX.Utility;
using BelriVo.Core.UI.ProfileIcon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System.Reactive.Linq;
using BelriVo.Core.Protocol;

namespace DRARINIX.Models
{
    public class DrarinixMailSearchResultPageModel : MailSearchResultPageModel
    {
        private bool Disposed { get; set; }

        public DrarinixMailSearchResultPageModel()
        {
            Initialize();
        }

        public DrarinixMailSearchResultPageModel(IProfileIconProvider provider) : base(provider)
        {
            Initialize();
        }

        internal DrarinixMailSearchResultPageModel(AccountManager accountManager, IProfileIconProvider provider) : base(accountManager, provider)
        {
            Initialize();
        }

        /// <summary>
        /// This constructor skips Initialize, leaving the visibility bindings unset.
        /// </summary>
        internal DrarinixMailSearchResultPageModel(TaskScheduler scheduler) : base(scheduler)
        {

        }

        internal void Initialize()
        {
            //非選択時はフラグを外す
            IsSelectAllIconVisible = IsSelectionMode.ToReactiveProperty();

            // Both select-all and spam report visibility simply follow IsSelectionMode.
            IsSpamReportMenuVisible = IsSelectionMode.ToReactiveProperty();

            // 念のため両方を加味した判定に挙動を集約させる
            Observable.CombineLatest(IsSelectionMode, IsRestoreFromTrashIconVisible)
                .Subscribe(arg =>
                {
                    // The save icon is shown only in selection mode when the restore-from-trash
                    // icon is hidden; for example, selecting while the restore icon is visible
                    // gives false.
                    IsSaveMailIconVisible.Value = IsSelectionMode.Value &&
                                                    !IsRestoreFromTrashIconVisible.Value;
                })
                .AddTo(_disposable);

            //チェックボックスの表示変更を受け取る
            IsSelectionMode.Subscribe(selection =>
            {
                IsShowFlagToSelectedItemVisible.Value = selection;
            });
        }

        /// <summary>
        /// 迷惑メール報告
        /// </summary>
        /// <returns>結果</returns>
        public override async Task<bool> SpamReport()
        {
            // Selection, account lookup and filtering run on a pool thread. False means there was
            // no selection or no reportable message.
            var result = await Task.Run(async () =>
            {
                var itemList = GetSelectedItem();
                if (!itemList.Any())
                {
                    return false;
                }

                // The primary account is fetched before filtering and is the one used to send the
                // report.
                var account = await DrarinixAccountManager.GetPrimaryAccountAsync(AccountManager);
                var reportMessageIds = await GetReportJunkMessagesTask(itemList);

                if (!reportMessageIds.Any())
                {
                    return false;
                }

                await Task.Run(()=> {
                    ProtocolTaskManager.ReportJunkMessages(account, reportMessageIds.ToArray(), new ReportJunkMessageNotification());
                });

                return true;
            });

            // DeleteSelectedItems runs only when a report was actually sent.
            if (result)
            {
                //削除処理
                DeleteSelectedItems();
            }

            return result;
        }

        protected Task<List<long>> GetReportJunkMessagesTask(List<MailItemModel> items)
        {
            // The lambda is async so each message's account can be awaited inside the loop, with
            // one lookup per message.
            return Task.Run(async () =>
            {
                var messageIds = new List<long>();
                var messageId = items.Select(arg1 => arg1.MessageId).ToList();
                // ToEnumerable turns the data store's observable into a blocking sequence that
                // this loop consumes.
                var messages = DataStore.GetMessageRx(messageId).ToEnumerable();
                foreach (var message in messages)
                {
                    var account = await AccountManager.GetAccount(message.AccountId);
                    // Messages from different accounts are each checked against their own account,
                    // so one may pass while another is dropped.
                    if (ReportJunkMessageUtil.CanReportJunkMessages(message, account))
                    {
                        messageIds.Add(message.MessageId);
                    }
                }
                return messageIds;
            });
        }

        protected override void Dispose(bool disposing)
        {
            // Later Dispose calls return here, so _disposable and the base class are released only
            // once.
            if (Disposed)
            {
                return;
            }
            Disposed = true;

            if (disposing)
            {
                _disposable.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

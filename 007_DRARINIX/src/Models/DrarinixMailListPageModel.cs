/*
 * Extends the shared mail list page model with selection-driven visibility flags, an
 * auto-move-to-trash flag taken from the first stored account, and spam reporting. Initialize
 * wires reactive subscriptions whose lifetime is tied to _disposable, which Dispose releases once,
 * guarded by Disposed. SpamReport filters the selected messages on a background task through
 * GetReportJunkMessagesTask, sends the report through the primary account, and calls
 * DeleteSelectedItems only when something was reported.
 */
using BelriVo.Core;
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.ProfileIcon;
using DRARINIX.Common.Account;
using DRARINIX.Resources;
using DRARINIX.Utility;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace DRARINIX.Models
{
    public class DrarinixMailListPageModel : MailListPageModel
    {
        private const int PeriodRemoveDaysIsOff = 0;

        private bool Disposed { get; set; }

        /// <summary>
        /// Starts with the localized tab title. RaiseLatestValueOnSubscribe pushes the current
        /// title to each new subscriber, and DistinctUntilChanged suppresses repeated equal values.
        /// </summary>
        public override ReactiveProperty<string> TabTitle { get; } = new ReactiveProperty<string>(DrarinixResources.MailListPageTabTitle,
                                                            ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

        public DrarinixMailListPageModel()
        {
            Initialize();
        }

        public DrarinixMailListPageModel(IProfileIconProvider provider) : base(provider)
        {
            Initialize();
        }

        /// <summary>
        /// Unlike the other constructors, this one does not call Initialize, so none of the
        /// visibility bindings are set up.
        /// </summary>
        internal DrarinixMailListPageModel(TaskScheduler taskScheduler) : base(taskScheduler) { }

        protected internal DrarinixMailListPageModel(AccountManager accountManager, IProfileIconProvider provider)
            : base(accountManager, provider)
        {
            Initialize();
        }

        /// <summary>
        /// 初期化用処理
        /// </summary>
        internal void Initialize()
        {
            //非選択時はフラグを外す
            IsSelectAllIconVisible = IsSelectionMode.ToReactiveProperty().AddTo(_disposable);

            // Like the select-all flag, this mirrors IsSelectionMode, so the spam report menu
            // shows only while selection mode is on.
            IsSpamReportMenuVisible = IsSelectionMode.ToReactiveProperty();

            // 念のため両方を加味した判定に挙動を集約させる
            Observable.CombineLatest(IsSelectionMode, IsRestoreFromTrashIconVisible)
                .Subscribe(arg =>
                {
                    // Ignores values that arrive after Dispose has set the flag.
                    if (Disposed)
                    {
                        return;
                    }
                    // True only when selecting and the restore-from-trash icon is hidden;
                    // selection on with the restore icon visible yields false.
                    IsSaveMailIconVisible.Value = IsSelectionMode.Value &&
                                                    !IsRestoreFromTrashIconVisible.Value;
                })
                .AddTo(_disposable);

            //チェックボックスの表示変更を受け取る
            IsSelectionMode.Subscribe(selection =>
            {
                // Keeps the per-item flag visibility equal to the current selection mode.
                IsShowFlagToSelectedItemVisible.Value = selection;
            });
        }

        /// <summary>
        /// アカウントの削除期間設定に応じてフラグを設定
        /// </summary>
        protected override async void SetAutoMoveToTrashMode()
        {
            // Reads all accounts through a fresh AccountManager and uses only the first one; with
            // no accounts the flag is left unchanged.
            var account = (await new AccountManager().GetAllAccountAsync()).FirstOrDefault();
            if (account is null)
            {
                return;
            }

            // The OR-assignment can only set the flag. A RemovePeriodDays of 30 turns it on, while
            // 0 or less leaves any earlier true value in place.
            IsAutoMoveToTrashMode |= account.RemovePeriodDays > 0;
        }

        /// <summary>
        /// 迷惑メール報告
        /// </summary>
        /// <returns>結果</returns>
        public override async Task<bool> SpamReport()
        {
            // Selection and filtering run on a thread-pool task. False means nothing was selected
            // or none of the selected messages qualified.
            var result = await Task.Run(async () =>
            {
                var itemList = GetSelectedItem();
                if (!itemList.Any())
                {
                    return false;
                }

                // Eligibility for every selected message is judged against the account of the
                // first selected item.
                var account = await AccountManager.GetAccount(itemList.First().AccountId);
                var reportMessageIds = await GetReportJunkMessagesTask(account, itemList);
                if (!reportMessageIds.Any())
                {
                    return false;
                }

                // The report is sent through the primary account, which may differ from the
                // account used for filtering.
                var primaryAccount = await DrarinixAccountManager.GetPrimaryAccountAsync(AccountManager);

                await Task.Run(()=> {
                    ProtocolTaskManager.ReportJunkMessages(primaryAccount, reportMessageIds.ToArray(), new ReportJunkMessageNotification());
                });

                return true;
            });

            // DeleteSelectedItems runs only after a report was actually sent.
            if (result)
            {
                //削除処理
                DeleteSelectedItems();
            }

            return result;
        }

        internal Task<List<long>> GetReportJunkMessagesTask(IAccount account, List<MailItemModel> items)
        {
            return Task.Run(() =>
            {
                var messageIds = new List<long>();
                var messageId = items.Select(arg1 => arg1.MessageId).ToList();
                // ToEnumerable blocks this pool thread while the data store's observable yields
                // each stored message for the selected ids.
                foreach (var message in DataStore.GetMessageRx(messageId).ToEnumerable())
                {
                    // Only messages that pass the check for the given account are kept; an empty
                    // result makes SpamReport return false.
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
            // Repeated Dispose calls return here, so _disposable and the base class are released
            // at most once.
            if (Disposed)
            {
                return;
            }
            Disposed = true;

            // Subscriptions in _disposable are released only when disposing is true.
            if (disposing)
            {
                _disposable.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

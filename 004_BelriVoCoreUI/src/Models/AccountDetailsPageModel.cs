using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models.Setting;
using BelriVo.Core.UI.Resources;
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// Settings of one account: its polling interval and its removal. Subclasses add items and
    /// decide which accounts can be edited or removed.
    /// </summary>
    public class AccountDetailsPageModel : IAccountDetailsPageModel
    {
        /// <summary>
        /// Polling intervals offered, in milliseconds; 0 turns automatic reception off.
        /// </summary>
        private static readonly long[] PollingIntervals = { 0, 60 * 60 * 1000, 30 * 60 * 1000, 15 * 60 * 1000, 5 * 60 * 1000 };

        protected AccountManager _accountManager { get; set; }

        protected IAccount _currentAccount { get; set; }

        public ReactiveCollection<SettingItemModel> Items { get; } = new ReactiveCollection<SettingItemModel>();

        public ReactiveProperty<bool> IsEditableAccount { get; } = new ReactiveProperty<bool>();

        public ReactiveProperty<string> AccountAddress { get; } = new ReactiveProperty<string>();

        public ReactiveProperty<bool> IsEnableDeleteAccount { get; } = new ReactiveProperty<bool>();

        public ReactiveProperty<bool> IsRefreshing { get; } = new ReactiveProperty<bool>();

        private readonly CompositeDisposable _disposable = new CompositeDisposable();

        public AccountDetailsPageModel()
        {
            _accountManager = new AccountManager();
            Items.AddTo(_disposable);
            IsEditableAccount.AddTo(_disposable);
            AccountAddress.AddTo(_disposable);
            IsEnableDeleteAccount.AddTo(_disposable);
            IsRefreshing.AddTo(_disposable);
        }

        public async Task Init(IAccount account)
        {
            IsRefreshing.Value = true;
            _currentAccount = account;
            AccountAddress.Value = account.MailAddress;
            IsEditableAccount.Value = EditableAccount(account);
            IsEnableDeleteAccount.Value = EditableAccount(account);

            var items = await InitItems();
            Items.ClearOnScheduler();
            Items.AddRangeOnScheduler(items);
            SetPollingIntervalItems();
            IsRefreshing.Value = false;
        }

        protected virtual Task<List<SettingItemModel>> InitItems()
        {
            return Task.FromResult(new List<SettingItemModel>());
        }

        /// <summary>
        /// Adds the polling interval choice when the account receives automatically.
        /// </summary>
        protected virtual void SetPollingIntervalItems()
        {
            if (!IsEnableAutoReception())
            {
                return;
            }

            var item = SettingItemModel.ChoiceItems(
                AppResources.AccountPollingIntervalSettingTitle,
                MakePollingIntervalChoices,
                SelectedPollingIntervalAsync);
            item.UpdateDetail(GetPollingIntervalTitle(_currentAccount.PollingInterval));
            Items.AddOnScheduler(item);
        }

        protected virtual bool IsEnableAutoReception() => true;

        protected virtual bool EditableAccount(IAccount account) => true;

        protected virtual bool CheckFolderEnabled(IAccount account) => true;

        /// <summary>
        /// Adds the entry to the folder list of this account when its folders can be set.
        /// </summary>
        protected Task AddFolderListIfNecessaryAsync(List<SettingItemModel> listItems)
        {
            if (CheckFolderEnabled(_currentAccount))
            {
                var account = _currentAccount;
                listItems.Add(SettingItemModel.NavigationItem(
                    AppResources.FolderSettingsTitle,
                    "MailFolderListPage",
                    () => new NavigationParameters().SetAccount(account)));
            }

            return Task.CompletedTask;
        }

        public virtual async Task<IRemoveAccountResult> RemoveCurentAccountAsync()
        {
            IsRefreshing.Value = true;
            if (!EditableAccount(_currentAccount))
            {
                return GenerateRemovedResult(false);
            }

            return GenerateRemovedResult(await StartDeleting());
        }

        protected async Task<bool> StartDeleting()
        {
            var removed = await _accountManager.DeleteAccountAsync(new List<IAccount> { _currentAccount });
            return removed.Count == 1;
        }

        protected IRemoveAccountResult GenerateRemovedResult(bool isSuccess)
        {
            IsRefreshing.Value = false;
            return new RemoveAccountResult(isSuccess);
        }

        private Task<IList<ChoiceItemModel>> MakePollingIntervalChoices()
        {
            IList<ChoiceItemModel> choices = PollingIntervals
                .Select(interval => new ChoiceItemModel(GetPollingIntervalTitle(interval), interval))
                .ToList();
            return Task.FromResult(choices);
        }

        private async Task SelectedPollingIntervalAsync(SettingItemModel settingItem, ChoiceItemModel choiceItem)
        {
            var interval = choiceItem.ItemValue;
            var editableAccount = new EditableAccount(_currentAccount) { PollingInterval = interval };
            var updated = await _accountManager.UpdateAccountAsync(editableAccount);
            if (updated != null)
            {
                _currentAccount = updated;
            }
            settingItem.UpdateDetail(GetPollingIntervalTitle(interval));
        }

        private static string GetPollingIntervalTitle(long interval)
        {
            switch (Array.IndexOf(PollingIntervals, interval))
            {
                case 0:
                    return AppResources.AccountPollingIntervalOff;
                case 1:
                    return AppResources.AccountPollingIntervalLow;
                case 2:
                    return AppResources.AccountPollingIntervalMedium;
                case 3:
                    return AppResources.AccountPollingIntervalHigh;
                default:
                    return AppResources.AccountPollingIntervalMax;
            }
        }

        public void Dispose()
        {
            _disposable.Dispose();
        }
    }
}

/*
 * Creates, updates, deletes and lists accounts by combining the local data store with account
 * behaviors and change notifications. Each write goes to ILocalDataService first and wraps the
 * returned record in a new Account. It then publishes an AccountEventType through the account
 * messaging center so subscribers learn of the change. Creation also runs the account-specific
 * initialization chosen by the behavior resolver. Deletion first stops protocol work and pending
 * notifications for every listed account, then removes folders, messages and the account itself.
 * Lookups reload the full list from the store and filter in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Common.Account;
using BelriVo.Core.Common.Encryption;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Data;
using BelriVo.Core.Data.Models;
using BelriVo.Core.DataStore;
using BelriVo.Core.Datastore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Notification;
using BelriVo.Core.Protocol;
using Unity;

namespace BelriVo.Core
{
    public class AccountManager : IAccountManager
    {
        private ILocalDataService _localDataService { get; }

        private IAccountBehaviorResolver AccountBehaviorResolver { get; }

        private IAccountMessagingCenter _accountMessagingCenter { get; }

        private IDataStoreMessagingCenter _dataStoreMessagingCenter { get; }

        /// <summary>
        /// Default wiring: a LocalDataService built on the shared encryption key and HTML utility
        /// providers, plus a behavior resolver taken from the Unity container. That resolver must
        /// already be registered, or Resolve fails.
        /// </summary>
        public AccountManager()
        {
            this._localDataService = new LocalDataService(EncryptionKeyProvider.Instance, HtmlUtilityProxy.Instance);
            this.AccountBehaviorResolver = DependencyManager.Instance.Container.Resolve<IAccountBehaviorResolver>();
            this._accountMessagingCenter = new AccountMessagingCenter();
            this._dataStoreMessagingCenter = new DataStoreMessagingCenter();
        }

        public AccountManager(IAccountBehaviorResolver resolver)
        {
            this._localDataService = new LocalDataService(EncryptionKeyProvider.Instance, HtmlUtilityProxy.Instance);
            this.AccountBehaviorResolver = resolver;
            this._accountMessagingCenter = new AccountMessagingCenter();
            this._dataStoreMessagingCenter = new DataStoreMessagingCenter();
        }

        internal AccountManager(ILocalDataService service)
        {
            _localDataService = service;
            this.AccountBehaviorResolver = DependencyManager.Instance.Container.Resolve<IAccountBehaviorResolver>();
            this._accountMessagingCenter = new AccountMessagingCenter();
            this._dataStoreMessagingCenter = new DataStoreMessagingCenter();
        }

        /// <summary>
        /// Chains to the single-service constructor, which first resolves a resolver from the
        /// container and creates both messaging centers. The assignments here then replace those,
        /// so the container is still consulted.
        /// </summary>
        internal AccountManager(ILocalDataService service, IAccountBehaviorResolver accountBehaviorResolver) : this(service)
        {
            this.AccountBehaviorResolver = accountBehaviorResolver;
            this._dataStoreMessagingCenter = new DataStoreMessagingCenter();
        }

        internal AccountManager(ILocalDataService service, IAccountBehaviorResolver accountBehaviorResolver, IAccountMessagingCenter accountMessagingCenter) : this(service, accountBehaviorResolver)
        {
            this._accountMessagingCenter = accountMessagingCenter;
            this._dataStoreMessagingCenter = new DataStoreMessagingCenter();
        }

        /// <summary>
        /// Chains through the two-argument constructor, so the messaging centers created there are
        /// overwritten by the ones given here.
        /// </summary>
        internal AccountManager(ILocalDataService service, IAccountBehaviorResolver accountBehaviorResolver, IAccountMessagingCenter accountMessagingCenter, IDataStoreMessagingCenter dataStoreMessagingCenter) : this(service, accountBehaviorResolver)
        {
            this._accountMessagingCenter = accountMessagingCenter;
            this._dataStoreMessagingCenter = dataStoreMessagingCenter;
        }

        public async Task<IAccount> CreateAccountAsync(IAccount data)
        {
            // The account is built from the record the store returns, not from the input. Any
            // values the store sets on creation are therefore what callers and subscribers see.
            var accountData = await _localDataService.CreateAccountAsync(data.ToAccountData());
            var account = new Account(accountData);
            // Initialization runs after the record is stored and before the AddAccount event, so
            // subscribers hear only of accounts whose initialization finished. If it throws, the
            // record stays stored but no event is sent.
            await this.AccountBehaviorResolver.Resolve(account).SettingsBehavior.InitializeAccountAsync(account);

            _accountMessagingCenter.NotifyAccountsChanged(AccountEventType.AddAccount, account);
            return account;
        }

        public async Task<IAccount> UpdateAccountAsync(IAccount data)
        {
            AccountData accountData = await _localDataService.UpdateAccountAsync(data.ToAccountData());
            // A null result from the store means there is no matching account. The exception is
            // thrown before any UpdateAccount event is sent.
            if (accountData == null)
            {
                throw new AccountNotFoundException();
            }

            var account = new Account(accountData);
            _accountMessagingCenter.NotifyAccountsChanged(AccountEventType.UpdateAccount, account);
            return account;
        }

        public async Task<IList<int>> DeleteAccountAsync(IList<IAccount> accountList)
        {
            // Every listed account is cancelled and frozen before any notification or data is
            // removed. For that reason the three loops run as separate passes instead of one pass
            // per account.
            foreach (var account in accountList)
            {
                await ProtocolTaskManager.CancelAndFreezeAsync(account);
            }

            IPlatformNotificationService notificationService = DependencyManager.Instance.Container.Resolve<IPlatformNotificationService>();
            foreach (var account in accountList)
            {
                await notificationService.CancelForDeleateAccount(account, new CommonDataStore());
            }

            IList<int> result = new List<int>();
            foreach (var account in accountList)
            {
                // All folder ids of the account are collected and deleted in one call. The store's
                // result lists the removed folders and messages so that other views can drop them.
                var folderData = await _localDataService.GetFolderListAsync(account.AccountId);
                IList<long> folderIdList = new List<long>();
                foreach (var folder in folderData)
                {
                    folderIdList.Add(folder.FolderId);
                }
                DeleteFolderResult deleteResult = await _localDataService.DeleteFolderAsync(folderIdList);
                // A null result skips both notifications, but the account is still deleted.
                if (deleteResult != null)
                {
                    this._dataStoreMessagingCenter.NotifyDeleteFolders(deleteResult.FolderIds);
                    this._dataStoreMessagingCenter.NotifyDeleteMessages(deleteResult.MessageIds);
                }

                var accountResult = await _localDataService.DeleteAccountAsync(account.AccountId);
                // The store's return value for each account is appended in input order, so
                // result[i] belongs to accountList[i].
                result.Add(accountResult);

                _accountMessagingCenter.NotifyAccountsChanged(AccountEventType.DeleteAccount, account);
            }
            return result;
        }

        public virtual async Task<List<IAccount>> GetAllAccountAsync()
        {
            // The store's task is awaited through TaskUtil.SetStopwatchAsync under these labels.
            // The list is then sorted by AccountId ascending, so callers get a stable order
            // whatever order the store returns.
            var accountList = await TaskUtil.SetStopwatchAsync("AccountManager", "AccountManager.GetAllAccountAsync()", _localDataService.GetAccountListAsync());

            return accountList.Select(arg => { return new Account(arg) as IAccount; }).OrderBy(arg => arg.AccountId).ToList<IAccount>();
        }

        public virtual async Task<IAccount> GetAccount(int accountId)
        {
            // Each lookup reloads all accounts. An id with no match raises
            // AccountNotFoundException instead of returning null.
            IAccount account = (await GetAllAccountAsync()).FirstOrDefault(tmpAccount => tmpAccount.AccountId == accountId);
            if (account == null)
            {
                throw new AccountNotFoundException();
            }

            return account;
        }

        public virtual async Task<IList<IAccount>> GetAccounts(IList<int> accountIds)
        {
            // Ids without a match are skipped, so the result can be shorter than accountIds or
            // empty. Duplicate ids give a single entry, and the order follows AccountId, not
            // accountIds.
            var list = (await GetAllAccountAsync()).Where(tmpAccount => accountIds.Contains(tmpAccount.AccountId)).ToList();
            if (list == null)
            {
                throw new AccountNotFoundException();
            }

            return list;
        }
    }
}

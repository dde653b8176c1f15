/*
 * Finds or creates the built-in mail filters in the local data store: one for messages from
 * registered contacts, one each for all received and all sent messages, and one keyed on the from
 * address. Each create method reads the current filter list and returns an existing matching
 * filter if there is one. Otherwise it builds a non-editable filter whose OR condition holds a
 * single field condition. The all-sent and all-received pair exists only while more than one
 * non-Drarinix account is registered, and CreateOrDeleteMultiAccountFiltersAsync counts accounts
 * through the AccountManager to create or remove the pair.
 */
using System;
using BelriVo.Core;
using BelriVo.Core.Common.DataStore;
using BelriVo.Core.Common.DataStore.LocalStore;
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;
using DRARINIX.Resources;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DRARINIX.Filter
{
    /// <summary>
    /// KDDIキャリアのFilter取得/作成/削除を行うクラス
    /// </summary>
    public class DrarinixFilterTask
    {
        /// <summary>
        /// Every constructor assigns this; an instance built from an AccountManager uses a new
        /// data store.
        /// </summary>
        private CommonDataStore _dataStore { get; }

        /// <summary>
        /// Initialised with a new AccountManager unless the AccountManager constructor replaces it.
        /// </summary>
        private AccountManager _accountManager { get; } = new AccountManager();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DrarinixFilterTask()
        {
            _dataStore = new CommonDataStore();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataStore">CommonDataStoreのインスタンス</param>
        internal DrarinixFilterTask(CommonDataStore dataStore)
        {
            _dataStore = dataStore;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="accountManager">AccountManagerのインスタンス</param>
        internal DrarinixFilterTask(AccountManager accountManager)
        {
            _dataStore = new CommonDataStore();
            _accountManager = accountManager;
        }

        /// <summary>
        /// 連絡先登録済みの新規フィルタ作成（既に存在する場合はオブジェクトのみを返す）
        /// </summary>
        public async Task<IList<IFilter>> CreateDefaultFiltersAsync()
        {
            // The list holds just one entry: the contacts-registered filter, whether found or
            // newly created.
            var filters = new List<IFilter>();
            filters.Add(await CreateContactsRegisteredFilterAsync());
            return filters;
        }

        /// <summary>
        /// 全て受信、全て送信の複数アカウントフィルタ作成（既に存在する場合はオブジェクトのみを返す）
        /// 非KDDIアカウントが2アカウント以上登録されるまで作成しない
        /// </summary>
        public async Task CreateOrDeleteMultiAccountFiltersAsync()
        {
            // The sent filter is created before the received one; when the condition fails, both
            // are deleted instead, so whether the pair exists follows the current account count.
            if (await IsNeedCreateAllSentAndAllReceiveFilter())
            {
                await CreateAllSentFilterAsync();
                await CreateAllReceiveFilterAsync();
            }
            else
            {
                await DeleteMultiAccountFiltersAsync();
            }
        }

        /// <summary>
        /// Virtual, like the other internal steps except the from-address one, so a subclass can
        /// replace it.
        /// </summary>
        internal virtual async Task DeleteMultiAccountFiltersAsync()
        {
            var filters = await _dataStore.GetFilterListAsync();
            // Both filters are looked up from one read of the list, and only the first match of
            // each kind is removed.
            var allReceiveRegisteredFilter = filters.FirstOrDefault(arg => FilterUtil.IsEnableMessageKindCondition(arg, MailMessageKind.ReceiveMessage));
            var allSentRegisteredFilter = filters.FirstOrDefault(arg => FilterUtil.IsEnableMessageKindCondition(arg, MailMessageKind.SendMessage));

            // Each delete is skipped when no matching filter exists, so running this with neither
            // filter present does nothing.
            if (allSentRegisteredFilter != null)
            {
                await _dataStore.DeleteFilterAsync(allSentRegisteredFilter);
            }

            if (allReceiveRegisteredFilter != null)
            {
                await _dataStore.DeleteFilterAsync(allReceiveRegisteredFilter);
            }
        }

        /// <summary>
        /// 連絡先登録済み、の新規フィルタ作成（既に存在する場合はオブジェクトのみを返す）
        /// </summary>
        internal virtual async Task<IFilter> CreateContactsRegisteredFilterAsync()
        {
            var filters = await _dataStore.GetFilterListAsync();
            // Detection uses FilterUtil's contacts-registered check, so any existing filter that
            // passes it is returned instead of a second one being created.
            var registeredFilter = filters.FirstOrDefault(arg => FilterUtil.IsEnableIsContactsRegisteredCondition(arg));
            if (registeredFilter != null)
            {
                return registeredFilter;
            }

            var localOrOperateCondition = new LocalOrOperateCondition(new List<IFieldCondition>
                {
                    new LocalIsContactsRegisteredFieldCondition()
                });

            // Editable(false) marks the built filter as not editable; CreateFilterAsync stores it,
            // and its result is returned.
            return await _dataStore.CreateFilterAsync(_dataStore
                .GetFilterBuilder()
                .Editable(false)
                .FilterName(DrarinixResources.FilterNameContactsRegistered)
                .OperateCondition(localOrOperateCondition)
                .Build());
        }

        /// <summary>
        /// 全て受信、の新規フィルタ作成（既に存在する場合はオブジェクトのみを返す）
        /// </summary>
        internal virtual async Task<IFilter> CreateAllReceiveFilterAsync()
        {
            var filters = await _dataStore.GetFilterListAsync();
            // Filters are matched by their message-kind condition, not by name, so any filter
            // carrying the ReceiveMessage condition counts as existing.
            var allReceiveRegisteredFilter = filters.FirstOrDefault(arg => FilterUtil.IsEnableMessageKindCondition(arg, MailMessageKind.ReceiveMessage));
            if (allReceiveRegisteredFilter != null)
            {
                return allReceiveRegisteredFilter;
            }

            var localOrOperateCondition = new LocalOrOperateCondition(new List<IFieldCondition>
                {
                    new LocalMessageKindCondition(MailMessageKind.ReceiveMessage)
                });

            return await _dataStore.CreateFilterAsync(_dataStore
                .GetFilterBuilder()
                .Editable(false)
                .FilterName(DrarinixResources.FilterAllReceiveMessage)
                .OperateCondition(localOrOperateCondition)
                .Build());
        }

        /// <summary>
        /// 全て送信、の新規フィルタ作成（既に存在する場合はオブジェクトのみを返す）
        /// </summary>
        internal virtual async Task<IFilter> CreateAllSentFilterAsync()
        {
            var filters = await _dataStore.GetFilterListAsync();
            // allReceiveRegisteredFilter here holds the filter matched by the SendMessage
            // condition.
            var allReceiveRegisteredFilter = filters.FirstOrDefault(arg => FilterUtil.IsEnableMessageKindCondition(arg, MailMessageKind.SendMessage));
            if (allReceiveRegisteredFilter != null)
            {
                return allReceiveRegisteredFilter;
            }

            var localOrOperateCondition = new LocalOrOperateCondition(new List<IFieldCondition>
                {
                    new LocalMessageKindCondition(MailMessageKind.SendMessage)
                });

            return await _dataStore.CreateFilterAsync(_dataStore
                .GetFilterBuilder()
                .Editable(false)
                .FilterName(DrarinixResources.FilterAllSentMessage)
                .OperateCondition(localOrOperateCondition)
                .Build());
        }

        /// <summary>
        /// 全て送信、全て受信作成条件を満たしているか確認
        /// 非KDDIアカウントが2アカウント以上登録されるまで作成しない
        /// </summary>
        internal virtual async Task<bool> IsNeedCreateAllSentAndAllReceiveFilter()
        {
            // Example: one Drarinix account and two others give a count of 2, so the result is
            // true; with only one other account the count is 1 and the result is false.
            var allAccounts = await _accountManager.GetAllAccountAsync();
            // Drarinix-protocol accounts are excluded; two or more other accounts make this true,
            // and zero or one make it false.
            return allAccounts.Count(arg => arg.ProtocolType != ProtocolType.Drarinix) > 1;
        }

        /// <summary>
        /// Fromアドレス（DRARINIX - au メール）、の新規フィルタ作成（既に存在する場合はオブジェクトのみを返す）
        /// </summary>
        internal async Task<IFilter> CreateFromAddressFilterAsync()
        {
            var filters = await _dataStore.GetFilterListAsync();
            // Uses FilterUtil's from-address check and, like the other create methods, returns the
            // first match found.
            var fromAddressFilter = filters.FirstOrDefault(arg => FilterUtil.IsEnableFromAddressCondition(arg));
            if (fromAddressFilter != null)
            {
                return fromAddressFilter;
            }

            var localOrOperateCondition = new LocalOrOperateCondition(new List<IFieldCondition>
                {
                    new LocalFromAddressFieldCondition()
                });

            // Named with the from-address resource string and stored as non-editable, like the
            // other built-in filters.
            return await _dataStore.CreateFilterAsync(_dataStore
                .GetFilterBuilder()
                .Editable(false)
                .FilterName(DrarinixResources.FilterNameFromAuMail)
                .OperateCondition(localOrOperateCondition)
                .Build());
        }
    }
}

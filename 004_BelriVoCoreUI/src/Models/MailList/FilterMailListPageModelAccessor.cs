/*
 * Provides a mail list scoped to a filter rather than a folder. The title comes from the filter
 * display resolver, and the analytics name is the resolved filter name plus a fixed suffix.
 * Messages are read from the data store by filter id, and a message belongs to the list when the
 * store reports that it matches the filter. Refresh runs a filter sync over the account list on a
 * background task. The older-message request does nothing, and the send check, the composer
 * account and moving to another folder are all disabled.
 */
using BelriVo.Core.Common.Utility;
using Prism.Navigation;
using BelriVo.Core.Dependency;
using BelriVo.Core.Behavior;
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;
using BelriVo.Core.UI.Dependency;
using BelriVo.Core.Utility;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Unity;

namespace BelriVo.Core.UI.Models.MailList
{
    public class FilterMailListPageModelAccessor : AbstractMailListPageModelAccessor
    {
        public override string Title => FilterDisplayResolver.GetDisplayName(Filter);

        public override bool IsRefreshEnabled => true;

        public override string AnalyticsScreenName => GetAnalyticsFolderNameResolver().ResolveFilterName(Filter) + "_新着順に見る";

        internal IFilter Filter { get; }

        public IFilterDisplayResolver FilterDisplayResolver { get; }

        public override string Tag { get; } = "FilterMailListPageModelAccessor";

        public FilterMailListPageModelAccessor(IFilter filter,
                IFilterDisplayResolver filterDisplayResolver)
        {
            Filter = filter;
            FilterDisplayResolver = filterDisplayResolver;
        }

        /// <summary>
        /// Returns at once: the account list is awaited, and SyncFiltersMessage is then called with
        /// the passed data store on a thread-pool task.
        /// </summary>
        public override void ReceiveNewMessage(CommonDataStore dataStore)
        {
            Task.Run(async () =>
            {
                var accounts = await GetAccountListAsync();
                SyncBehavior.SyncFiltersMessage(accounts, dataStore);
            });
        }

        /// <summary>
        /// Left empty, so a request for older messages in a filter list starts no sync.
        /// </summary>
        public override void ReceiveOldMessage(
            CommonDataStore dataStore, DateTime periodStartRequest, DateTime periodEndRequest)
        {
        }

        public override IObservable<IMessage> DoGetMessagesRx(CommonDataStore dataStore, int num, HashSet<long> messageIdFilter, DateTime olderTo = default(DateTime), bool loadMinimum = false, CancellationToken token = default(CancellationToken))
        {
            return GetMessagesInFilterRx(dataStore, Filter.FilterId, num, messageIdFilter, olderTo, loadMinimum);
        }

        /// <summary>
        /// olderTo is converted to Unix milliseconds before the query, and loadMinimum only
        /// switches the minimum-load option.
        /// </summary>
        protected virtual IObservable<IMessage> GetMessagesInFilterRx(CommonDataStore dataStore, long filterId, int num, HashSet<long> messageIdFilter, DateTime olderTo = default(DateTime), bool loadMinimum = false)
        {
            var loadOption = new MessageLoadOptionBuilder()
                                .MinimumLoad(loadMinimum)
                                .Build();
            return dataStore.GetMessageByFilterIdRx(filterId, num, messageIdFilter, loadOption, DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(olderTo));
        }

        /// <summary>
        /// Waits on IsInFilterAsync through TaskUtil.GetResult so the answer can be returned
        /// synchronously.
        /// </summary>
        public override bool HasMessage(CommonDataStore dataStore, IMessage message)
        {
            return TaskUtil.GetResult(() => dataStore.IsInFilterAsync(Filter, message));
        }

        /// <summary>
        /// Returns the parameters unchanged and sets no account, unlike the folder list, which
        /// calls SetAccount.
        /// </summary>
        public override NavigationParameters SetComposerParameter(NavigationParameters parameter)
        {
            return parameter;
        }

        public override bool IsSendingMessage(IEnumerable<long> messageIds)
        {
            // フィルターを跨ぐメールに対して送信中かの判定を行うことは、負荷が高いため無効化
            return false;
        }

        /// <summary>
        /// Moving items out of a filter list is never offered.
        /// </summary>
        public override bool CanMoveToOtherFolder => false;
    }
}

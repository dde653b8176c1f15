/*
 * Drives a mail list screen that shows the results of a search condition, with one variant that
 * saves that condition into an existing filter. The abstract accessor answers list queries by
 * passing its SearchCondition to the data store's search and membership calls. It ignores new and
 * old message notifications, so the list changes only when it is queried again. Saving is left to
 * subclasses through ISearchResultStrategy. FilterEditSearchResultPageModelAccessor checks the
 * entered name first, then rebuilds the filter it was created with, using the current condition's
 * OperateCondition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;
using BelriVo.Core.Error;
using BelriVo.Core.UI.Models.MailList;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Utility;
using Prism.Navigation;

namespace BelriVo.Core.UI.Models.MailSearchResult
{
    /// <summary>
    /// Base for search result lists. It reports the results of a single ISearchCondition rather
    /// than the contents of a folder.
    /// </summary>
    public abstract class AbstractSearchResultMailListPageModelAccessor : AbstractMailListPageModelAccessor, ISearchResultStrategy
    {
        // 共通(子クラス)
        public override string Tag { get; } = "AbstractSearchResultMailListPageModelAccessor";
        /// <summary>
        /// The title is read from resources once, in the constructor, and is the same for every
        /// search result screen.
        /// </summary>
        private readonly string _title;
        public override string Title => _title;

        public override string AnalyticsScreenName => $"検索/フィルタ設定_実行結果";

        // 共通(子クラス・abstract)
        public  abstract Task<IErrorData> SaveFilterAsync(CommonDataStore dataStore, string filterName);
        // 共通(子クラス・abstract)
        public  abstract Task<IErrorData> ValidationEntryFilterNameAsync(CommonDataStore dataStore, string filterName);

        // 個別(子クラスでoverride)
        override public string FilterName => SearchConditionText;

        /// <summary>
        /// Built again from SearchCondition on each read, so assigning a new condition changes this
        /// text. SearchCondition must not be null when this is read.
        /// </summary>
        public override string SearchConditionText => SearchCondition.ToSearchConditionString();
        
        public ISearchCondition SearchCondition { get; set; }

        public override bool IsRefreshEnabled => true;

        public AbstractSearchResultMailListPageModelAccessor(ISearchCondition searchCondition)
        {
            _title = ResourceUtil.GetString("SearchResultPageTitle");
            SearchCondition = searchCondition;
        }

        /// <summary>
        /// Left empty because results come only from the search query, so pushed mail does not
        /// change the list.
        /// </summary>
        public override void ReceiveNewMessage(CommonDataStore dataStore)
        {
            // NOP
        }

        public override void ReceiveOldMessage(CommonDataStore dataStore, System.DateTime periodStartRequest, System.DateTime periodEndRequest)
        {
            // NOP
        }

        public override IObservable<IMessage> DoGetMessagesRx(CommonDataStore dataStore, int num, HashSet<long> messageIdFilter, System.DateTime olderTo = default, bool loadMinimum = false, System.Threading.CancellationToken token = default)
        {
            // Only the minimum load flag is carried into the load option for the search.
            IMessageLoadOption messageLoadOption = new MessageLoadOptionBuilder().MinimumLoad(loadMinimum).Build();
            var olderToRequest =
                BelriVo.Core.Utility.DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(olderTo);
            // The search uses the current SearchCondition, the requested count and the message id
            // filter.
            return dataStore.SearchMessageRx(SearchCondition, num, messageIdFilter, messageLoadOption);
        }

        public override bool HasMessage(CommonDataStore dataStore, IMessage message)
        {
            // Membership is decided by the data store's search-result check for the current
            // condition. TaskUtil.GetResult turns that async check into a plain bool for this
            // synchronous override.
            return Common.Utility.TaskUtil.GetResult(() => dataStore.IsInSearchResultAsync(SearchCondition, message));
        }

        /// <summary>
        /// Messages shown as search results cannot be moved to another folder from this list.
        /// </summary>
        public override bool CanMoveToOtherFolder => false;
    }

    /// <summary>
    /// Search result list opened while editing an existing filter. Saving overwrites that filter
    /// rather than creating a new one.
    /// </summary>
    public class FilterEditSearchResultPageModelAccessor : AbstractSearchResultMailListPageModelAccessor
    {
        private IFilter Filter { get; }
        public override string FilterName => Filter.FilterName;

        public FilterEditSearchResultPageModelAccessor(IFilter filter, ISearchCondition searchCondition) : base(searchCondition)
        {
            Filter = filter;
        }

        public override async Task<IErrorData> SaveFilterAsync(CommonDataStore dataStore, string filterName)
        {
            // Any result other than OK, such as an empty or duplicate name, is returned unchanged
            // and nothing is saved.
            IErrorData result = await ValidationEntryFilterNameAsync(dataStore, filterName);
            if (!result.IsSameErrorData(GeneralInputErrorCode.OK.GetErrorData()))
            {
                return result;
            }

            // The builder starts from the existing filter, so its id and any other settings are
            // kept. Only the editable flag, the name and the operate condition are replaced.
            IFilter filter = dataStore.GetFilterBuilder(Filter)
                .Editable(true)
                .FilterName(filterName)
                .OperateCondition(SearchCondition.OperateCondition)
                .Build();
            IFilter updated = await dataStore.UpdateFilterAsync(filter);

            // A null result from the update is reported as SaveFilterFailure.
            if (updated == null)
            {
                return DataStoreErrorCode.SaveFilterFailure.GetErrorData();
            }

            return DataStoreErrorCode.OK.GetErrorData(ErrorLevel.NOT_ERROR);
        }

        public override async Task<IErrorData> ValidationEntryFilterNameAsync(CommonDataStore dataStore, string filterName)
        {
            // A null, empty or whitespace-only name is rejected as EntryEmpty.
            if (string.IsNullOrEmpty(filterName) || string.IsNullOrWhiteSpace(filterName))
            {
                return GeneralInputErrorCode.EntryEmpty.GetErrorData();
            }

            // 名前が被ってないかチェック
            IList<IFilter> filterList = await dataStore.GetFilterListAsync();
            // The edited filter is left out by FilterId, so keeping its current name passes. The
            // check uses string.Equals and is case-sensitive, so "Work" and "work" do not clash. A
            // null filter list means no conflict.
            IFilter existFilter = filterList?.FirstOrDefault(arg => (arg.FilterName.Equals(filterName) && !(arg).FilterId.Equals(Filter.FilterId)));
            if (existFilter != null)
            {
                return GeneralInputErrorCode.EntryOverlapping.GetErrorData();
            }

            return GeneralInputErrorCode.OK.GetErrorData(ErrorLevel.NOT_ERROR);
        }

        /// <summary>
        /// The composer parameters are returned unchanged.
        /// </summary>
        public override NavigationParameters SetComposerParameter(NavigationParameters parameter)
        {
            return parameter;
        }

        /// <summary>
        /// No message in this list is treated as being sent.
        /// </summary>
        public override bool IsSendingMessage(IEnumerable<long> messageIds)
        {
            return false;
        }
    }
}

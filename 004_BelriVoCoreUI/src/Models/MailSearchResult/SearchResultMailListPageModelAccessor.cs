/*
 * Serves the mail list for a search result and lets the user keep the search as a named filter.
 * SaveFilterAsync first runs ValidationEntryFilterNameAsync and creates the filter only when the
 * name is accepted, copying the search's operate condition into a new editable filter. Receiving
 * new mail checks the accounts from GetAccountListAsync on a background task. Older-mail loading
 * and composer parameters are no-ops, and no message ever counts as being sent.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core.Error;
using Prism.Navigation;
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BelriVo.Core.UI.Models.MailSearchResult
{
    public class SearchResultMailListPageModelAccessor : AbstractSearchResultMailListPageModelAccessor
    {
        public SearchResultMailListPageModelAccessor(ISearchCondition searchCondition)
            : base(searchCondition)
        {
        }

        public override NavigationParameters SetComposerParameter(NavigationParameters parameter)
        {
            return parameter;
        }

        public override void ReceiveNewMessage(CommonDataStore dataStore)
        {
            // The method returns before the check runs, and any exception thrown inside the task
            // is not observed here.
            Task.Run(async () =>
            {
                var accountList = await GetAccountListAsync();
                SyncBehavior.CheckNewMessageOnMainPage(accountList);
            });
        }
        public override void ReceiveOldMessage(CommonDataStore dataStore, DateTime periodStartRequest, DateTime periodEndRequest)
        {
        }

        public override async Task<IErrorData> SaveFilterAsync(CommonDataStore dataStore, string filterName)
        {
            var validationResult = await ValidationEntryFilterNameAsync(dataStore, filterName);
            // Any result that IsSameErrorData does not match to the OK code, such as EntryEmpty or
            // EntryOverlapping, is returned as is and no filter is created.
            if (!validationResult.IsSameErrorData(GeneralInputErrorCode.OK.GetErrorData(ErrorLevel.FATAL)))
            {
                return validationResult;
            }

            var newFilter = dataStore.GetFilterBuilder(null)
                .FilterName(filterName)
                .Editable(true)
                .OperateCondition(this.SearchCondition.OperateCondition)
                .Build();

            var filter = await dataStore.CreateFilterAsync(newFilter);
            // A null result from CreateFilterAsync is reported as SaveFilterFailure at FATAL
            // level.
            if (filter != null)
            {
                return DataStoreErrorCode.OK.GetErrorData(ErrorLevel.NOT_ERROR);
            }
            else
            {
                return DataStoreErrorCode.SaveFilterFailure.GetErrorData(ErrorLevel.FATAL);
            }
        }

        public override async Task<IErrorData> ValidationEntryFilterNameAsync(CommonDataStore dataStore, string filterName)
        {
            // Null, empty and whitespace-only names such as "  " are rejected as EntryEmpty before
            // the store is queried.
            if (string.IsNullOrEmpty(filterName) || string.IsNullOrWhiteSpace(filterName))
            {
                return GeneralInputErrorCode.EntryEmpty.GetErrorData(ErrorLevel.FATAL);
            }

            // フィルター名の重複チェック.
            IList<IFilter> filterList = await dataStore.GetFilterListAsync();
            // string.Equals is an exact, case-sensitive match, so "Work" is not treated as a
            // duplicate of "work"; a null filter list skips the check entirely.
            IFilter existsFilter = filterList?.FirstOrDefault(arg => arg.FilterName.Equals(filterName));
            if (existsFilter != null)
            {
                return GeneralInputErrorCode.EntryOverlapping.GetErrorData(ErrorLevel.FATAL);
            }

            return GeneralInputErrorCode.OK.GetErrorData(ErrorLevel.NOT_ERROR);
        }

        public override bool IsSendingMessage(IEnumerable<long> messageIds)
        {
            return false;
        }
    }
}

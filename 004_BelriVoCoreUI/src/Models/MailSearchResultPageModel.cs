/*
 * Sets up the base mail list page model to show search results and hands the saving of a search
 * filter to an assignable strategy. Each constructor passes its dependencies to the base class,
 * then shows the search-result toolbar and hides the mail list toolbar. Only the constructor that
 * takes just a profile icon provider also registers a contact observer, and that registration is
 * disposed with the base class's disposables.
 */
using System;
using System.Threading.Tasks;
using BelriVo.Core.Data;
using BelriVo.Core.Error;
using BelriVo.Core.UI.Models.MailSearchResult;
using BelriVo.Core.UI.Resources;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using BelriVo.Core.UI.ProfileIcon;


namespace BelriVo.Core.UI.Models {
    public class MailSearchResultPageModel : AbstractMailSearchResultPageModel {
        public override ISearchResultStrategy Strategy { get; set; }
        
        /// <summary>
        /// The empty-list text starts as the not-found message; DistinctUntilChanged skips repeated
        /// values, and RaiseLatestValueOnSubscribe sends the current text to each new subscriber at
        /// once.
        /// </summary>
        public override ReactiveProperty<string> MessagesEmptyText { get; } = new ReactiveProperty<string>(
            AppResources.SearchResultNotFoundText,
            mode : ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

        public MailSearchResultPageModel () {
            IsSearchResult.Value = true;
            IsSearchResultToolbarItemVisible.Value = true;
            IsMailListToolbarItemVisible.Value = false;
        }

        protected internal MailSearchResultPageModel(System.Threading.Tasks.TaskScheduler scheduler) : base (scheduler)
        {
            IsSearchResult.Value = true;
            IsSearchResultToolbarItemVisible.Value = true;
            IsMailListToolbarItemVisible.Value = false;
        }

        public MailSearchResultPageModel(IProfileIconProvider provider) : base(provider) {
            IsSearchResult.Value = true;
            IsSearchResultToolbarItemVisible.Value = true;
            IsMailListToolbarItemVisible.Value = false;
            provider?.RegisterContactObserver().AddTo(_disposable);
        }

        protected internal MailSearchResultPageModel(
            AccountManager accountManager,
            IProfileIconProvider provider) : base(accountManager, provider)
        {
            IsSearchResult.Value = true;
            IsSearchResultToolbarItemVisible.Value = true;
            IsMailListToolbarItemVisible.Value = false;
        }

        internal override async Task<IErrorData> SaveFilterAsync(string filterName)
        {
            if (Strategy != null)
            {
                return await Strategy.SaveFilterAsync(DataStore, filterName);
            }
            else
            {
                // With no strategy assigned there is nothing to save through, so the caller gets a
                // fatal unexpected-error result rather than an exception.
                return DataStoreErrorCode.UnExpectedError.GetErrorData(ErrorLevel.FATAL);
            }
        }
    }
}

/*
 * Backs a tabbed mail list page for a filter that can span several accounts; the title is resolved
 * once from the filter display resolver at construction.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Dependency;
using Reactive.Bindings;
using System.Collections.Generic;

namespace BelriVo.Core.UI.Models.MailListTabbed
{
    public class FilterMailListTabbedPageModelAccessor : IMailListTabbedPageModelAccessor
    {
        public ReactiveProperty<string> Title { get; } = new ReactiveProperty<string>();
        public IFilterDisplayResolver FilterDisplayResolver { get; }
        internal IList<IAccount> AccountList { get; }
        internal IFilter Filter { get; }

        public FilterMailListTabbedPageModelAccessor(IList<IAccount> accountList, IFilter filter, IFilterDisplayResolver filterDisplayResolver)
        {
            AccountList = accountList;
            Filter = filter;
            FilterDisplayResolver = filterDisplayResolver;
            Title.Value = FilterDisplayResolver.GetDisplayName(Filter);
        }

        /// <summary>
        /// This tab holds no folder of its own, so nothing is synced when the page appears and no
        /// sent-error notification is cancelled.
        /// </summary>
        public void SyncFolderAppeared()
        {
        }

        public void CancelSentErrorNotification()
        {
        }
    }
}

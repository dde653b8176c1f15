/*
 * Loads filters from a data store, sorts them, and splits them into a default group and a user
 * group that are exposed through FilterGroups. Initialize must run first because it sets DataStore
 * and fills the groups. DeleteFilter then removes a filter from the store and from the user group.
 * Dispose releases the composite, then every group and each of its items.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Dependency;
using BelriVo.Core.UI.Resources;
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using Unity;

namespace BelriVo.Core.UI.Models
{
    public class MailFilterListPageModel : IMailFilterListPageModel, IDisposable
    {
        internal CommonDataStore DataStore { get; set; }
        [Unity.Dependency]
        public IFilterDisplayResolver FilterDisplayResolver { get; set; }

        public async Task Initialize(CommonDataStore dataStore)
        {
            _disposable.Add(FilterGroups);

            DataStore = dataStore;

            // Clearing all three collections first means a repeated Initialize rebuilds the groups
            // instead of appending duplicates.
            FilterGroups.Clear();
            _userFilterGroup.Clear();
            _defaultFilterGroup.Clear();

            await InitItems();
        }

        private async Task InitItems()
        {
            // If the store returns null, both groups stay empty but are still added below, so the
            // page always gets the same two groups.
            var list = await DataStore.GetFilterListAsync();
            if (list != null)
            {
                list = GetOrderByList(list);
                foreach (var filter in list)
                {
                    var item = new FilterItemModel(filter, FilterDisplayResolver.GetDisplayName(filter));
                    // The resolver alone decides which group an item joins. The sorted order is
                    // kept within each group.
                    if (FilterDisplayResolver.IsDefaultFilter(filter))
                    {
                        _defaultFilterGroup.Add(item);
                    }
                    else
                    {
                        _userFilterGroup.Add(item);
                    }
                }
            }

            // The default group is always added first, so it is listed above the user group.
            FilterGroups.Add(_defaultFilterGroup);
            FilterGroups.Add(_userFilterGroup);
        }

        protected virtual IList<IFilter> GetOrderByList(IList<IFilter> list)
        {
            if (list == null)
            {
                return null;
            }

            // Filters are sorted by the resolver's key, and FilterName breaks ties. For example,
            // filters B with key 1, C with key 0 and A with key 0 end up in the order A, C, B.
            return list.OrderBy(f => GetDefaultFilterOrderKey(f))
                       .ThenBy(f => f.FilterName)
                       .ToList();
        }

        internal int GetDefaultFilterOrderKey(IFilter filter)
        {
            return FilterDisplayResolver.GetDefaultFilterOrderKey(filter);
        }

        /// <summary>
        /// A null filter completes immediately without touching the store or the list.
        /// </summary>
        public Task DeleteFilter(IFilter filter)
        {
            if (filter == null)
            {
                return Task.CompletedTask;
            }

            // The store deletion and the list removal both run on a thread-pool thread, and the
            // removal happens only after the store call completes.
            return Task.Run(async () =>
            {
                // DataStoreにも削除依頼
                await DataStore.DeleteFilterAsync(filter);

                // Listの中で今まで表示に使っていたレコードは消しておく
                var targetGroup = FilterGroups.FirstOrDefault(arg => arg.GroupTitle == AppResources.UserFilter);
                // Only the group titled AppResources.UserFilter is searched, and items are matched
                // by FilterId. If the group or the item is not found, nothing is removed.
                var removeItem = targetGroup?.FirstOrDefault(arg => arg.Filter.FilterId == filter.FilterId);
                if (removeItem != null)
                {
                    targetGroup.Remove(removeItem);
                }
            });
        }

        /// <summary>
        /// The empty title gives this group a header height of 0.
        /// </summary>
        private FilterItemGroupModel _defaultFilterGroup { get; } = new FilterItemGroupModel("");
        private FilterItemGroupModel _userFilterGroup { get; } = new FilterItemGroupModel(AppResources.UserFilter);

        public ReactiveCollection<FilterItemGroupModel> FilterGroups { get; } = new ReactiveCollection<FilterItemGroupModel>();

        private CompositeDisposable _disposable = new CompositeDisposable();

        public void Dispose()
        {
            // The composite holds FilterGroups, so FilterGroups is disposed before its groups are
            // enumerated and disposed.
            _disposable.Dispose();
            foreach (var group in FilterGroups)
            {
                foreach (var item in group)
                {
                    item.Dispose();
                }
                group.Dispose();
            }
        }
    }
}

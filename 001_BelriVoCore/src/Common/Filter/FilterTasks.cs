/*
 * Sets up the default mail filters on first launch. CreateDefaultFiltersIfNeededAsync reads the
 * first-launch flag and loads settings first if the flag is unknown. On a first launch it writes
 * settings and then creates the unread, flagged and likely-to-be-read filters. CreateFilterAsync
 * returns an existing filter whose condition matches the requested field type and value; otherwise
 * it creates a new filter whose single condition is wrapped in an OR condition.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Common.DataStore.LocalStore;
using BelriVo.Core.DataStore;
using BelriVo.Core.Resources;

namespace BelriVo.Core.Common.Filter
{
    public class FilterTasks
    {
        /// <summary>
        /// Store for settings and filters; the internal constructor lets a different instance be
        /// supplied.
        /// </summary>
        CommonDataStore _dataStore { get; }

        public FilterTasks()
        {
            _dataStore = new CommonDataStore();
        }

        internal FilterTasks(CommonDataStore dataStore)
        {
            _dataStore = dataStore;
        }

        public async Task<IList<IFilter>> CreateDefaultFiltersIfNeededAsync()
        {
            // When the flag is null, settings are loaded before it is checked again; if it is
            // still null afterwards, no filters are created.
            if (LocalSettings.IsFirstLaunch == null)
            {
                await _dataStore.GetSettingsDataAsync();
            }

            if (LocalSettings.IsFirstLaunch == true)
            {
                // Settings are written before any filter is created, using a settings container
                // built with no fields set.
                await _dataStore.UpdateSettingsDataAsync(new SettingsContainerBuilder().Build());
                return await CreateDefaultFiltersAsync();
            }

            // For any launch that is not a first launch, including a flag that is still null, an
            // empty list is returned, not null.
            return new List<IFilter>();
        }

        public async Task<IList<IFilter>> CreateDefaultFiltersAsync()
        {
            // The order is fixed: unread, flagged, then likely-to-be-read. Each await finishes
            // before the next filter is looked up or created.
            var filters = new List<IFilter>();
            filters.Add(await CreateUnreadFilterAsync());
            filters.Add(await CreateFlaggedFilterAsync());
            filters.Add(await CreateLikelyToBeReadAsync());
            return filters;
        }

        internal async Task<IFilter> CreateUnreadFilterAsync() =>
            await CreateFilterAsync(new LocalIsUnreadFieldCondition(),
                                    AppCoreResources.ConditionUnread, true);

        internal async Task<IFilter> CreateFlaggedFilterAsync() =>
            await CreateFilterAsync(new LocalIsFlaggedFieldCondition(),
                                AppCoreResources.ConditionFlagged, true);

        /// <summary>
        /// Uses the Often level and is created non-editable, unlike the unread and flagged filters.
        /// </summary>
        internal async Task<IFilter> CreateLikelyToBeReadAsync() =>
            await CreateFilterAsync(new LocalLikelyToBeReadCondition(LikelyToBeReadUtil.FromLikelyToBeRead(LikelyToBeRead.Often)),
            AppCoreResources.ConditionLikelyToBeRead);

        protected internal async Task<IFilter> CreateFilterAsync(IFieldCondition fieldCondition,
            string filterName, bool editable = false, string stringValue = null, int? intValue = null)
        {
            // Looks for an existing filter that matches the condition's field type and the
            // optional string or int value; the first match is returned instead of creating
            // another filter.
            var filter = (await _dataStore.GetFilterListAsync()).FirstOrDefault(arg => FilterUtil.IsEnableConditionForFieldType(
                arg, fieldCondition.FieldTypeValue, stringValue, intValue));
            if (filter != null)
                return filter;

            // The new filter holds the single condition inside an OR operation.
            var orCondition = new LocalOrOperateCondition(new[] {fieldCondition});

            return await _dataStore.CreateFilterAsync(_dataStore.GetFilterBuilder()
                .Editable(editable)
                .FilterName(filterName)
                .OperateCondition(orCondition)
                .Build());
        }
    }
}

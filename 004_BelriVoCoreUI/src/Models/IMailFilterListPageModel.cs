/*
 * Declares a filter list model that is initialized from a CommonDataStore, exposes grouped filters
 * as a ReactiveCollection and deletes a given IFilter asynchronously.
 */
using System;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;
using Reactive.Bindings;

namespace BelriVo.Core.UI.Models
{
    public interface IMailFilterListPageModel : IDisposable
    {
        Task Initialize(CommonDataStore dataStore);

        Task DeleteFilter(IFilter filter);

        ReactiveCollection<FilterItemGroupModel> FilterGroups { get; }
    }
}

/*
 * Declares how a search result screen saves its condition as a named filter.
 */
using System.Threading.Tasks;

using BelriVo.Core.DataStore;

namespace BelriVo.Core.UI.Models.MailSearchResult
{
    public interface ISearchResultStrategy
    {
        Task<Error.IErrorData> SaveFilterAsync(CommonDataStore dataStore, string filterName);
    }
}

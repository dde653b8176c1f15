/*
 * Builds an ISearchCondition from target folders and an operate condition. Folders are either
 * given directly or resolved from accounts through a CommonDataStore, which must be awaited before
 * chaining.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelriVo.Core.DataStore
{
    public interface ISearchConditionBuilder
    {
        ISearchConditionBuilder TargetFolders(IList<IFolder> folders);
        Task<ISearchConditionBuilder> TargetFoldersAsync(CommonDataStore dataStore, IList<IAccount> accounts);
        ISearchConditionBuilder OperateCondition(IOperateCondition operateCondition);
        ISearchCondition Build();
    }
}

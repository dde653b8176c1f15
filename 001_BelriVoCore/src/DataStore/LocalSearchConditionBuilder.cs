/*
 * Collects target folders and an optional narrowing condition, then builds a LocalSearchCondition.
 * Folders come either from an explicit list or, in TargetFoldersAsync, from each account's search
 * behavior resolved through the dependency container. Both forms clear the earlier folders first,
 * so the last call wins. Build substitutes a new LocalAndOperateCondition when no condition was
 * set.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using BelriVo.Core.Common.DataStore.LocalStore;
using BelriVo.Core.Dependency;

using Unity;

namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// 検索条件を作るよだよ。
    /// </summary>
    public class LocalSearchConditionBuilder : ISearchConditionBuilder
    {
        /// <summary>
        /// Reused across Build calls; LocalSearchCondition copies it, so built conditions do not
        /// follow later changes.
        /// </summary>
        private readonly List<IFolder> _targetFolders = new List<IFolder>();
        /// <summary>
        /// Null until OperateCondition is called; Build replaces null with a default condition.
        /// </summary>
        private IOperateCondition _operateCondition;

        /// <summary>
        /// 対象フォルダを設定するよだよ。
        /// </summary>
        /// <param name="folders">対象フォルダだよ。</param>
        /// <returns>検索条件だよ。</returns>
        public ISearchConditionBuilder TargetFolders(IList<IFolder> folders)
        {
            // Clearing first makes repeated calls replace the folders instead of adding to them; a
            // null list throws in AddRange after the clear.
            _targetFolders.Clear();
            _targetFolders.AddRange(folders);
            return this;
        }

        /// <summary>
        /// 対象フォルダを設定するよだよ。
        /// </summary>
        /// <param name="dataStore">データストアだよ。</param>
        /// <param name="accounts">アカウント一覧だよ。</param>
        /// <returns>検索条件だよ。</returns>
        public async Task<ISearchConditionBuilder> TargetFoldersAsync(CommonDataStore dataStore, IList<IAccount> accounts)
        {
            // Earlier folders are cleared before any await, so a failure partway leaves only the
            // folders gathered so far.
            _targetFolders.Clear();

            foreach (var account in accounts)
            {
                // Resolved per account, so each account's own behavior chooses its search target
                // folders.
                var resolver = DependencyManager.Instance.Container.Resolve<IAccountBehaviorResolver>();
                var behavior = resolver.Resolve(account);

                // Accounts are awaited one after another, so the folders end up grouped in account
                // order.
                var folders = await behavior.SearchBehavior.GetSearchTargetFoldersAsync(dataStore, account);
                _targetFolders.AddRange(folders);
            }

            return this;
        }

        /// <summary>
        /// 絞り込み条件を設定するよだよ。
        /// </summary>
        /// <param name="operateCondition">絞り込み条件だよ。</param>
        /// <returns>検索条件だよ。</returns>
        public ISearchConditionBuilder OperateCondition(IOperateCondition operateCondition)
        {
            _operateCondition = operateCondition;
            return this;
        }

        /// <summary>
        /// 検索条件を作るよだよ。
        /// </summary>
        /// <returns>検索条件だよ。</returns>
        public ISearchCondition Build()
        {
            // A missing condition becomes a new LocalAndOperateCondition, so the built condition
            // always has one and ToSearchConditionString does not hit null.
            var operateCondtion = _operateCondition ?? new LocalAndOperateCondition();
            return new LocalSearchCondition(operateCondtion, _targetFolders);
        }
    }
}

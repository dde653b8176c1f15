/*
 * Declares the controller that builds main page groups. Init takes the data store, account
 * manager, accounts and two display resolvers. FetchItems, AddItems, UpdateItemsWithSort and Sort
 * return MainPageGroupModel lists. CreateAllDisplayItems and CreateTargetDisplayItems turn the
 * full group list into display items keyed by int, and the target form takes one identifier. The
 * filter list for AddItems defaults to null when omitted.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;

using BelriVo.Core.UI.Dependency;
using BelriVo.Core.UI.ViewModels;

namespace BelriVo.Core.UI.Models.Main
{
    public interface IMainPageItemController : IDisposable
    {
        // 初期化処理
        Task Init(
            CommonDataStore dataStore,
            AccountManager accountManager,
            IList<IAccount> accounts,
            IFolderDisplayResolver folderDisplayResolver,
            IFilterDisplayResolver filterDisplayResolver);

        // 取得
        Task<IList<MainPageGroupModel>> FetchItems();

        // 追加
        List<MainPageGroupModel> AddItems(IList<IFolder> addItems, IList<IFilter> addFilters = null);

        // 更新
        List<MainPageGroupModel> UpdateItemsWithSort(IList<IFolder> updateItems);

        // ソート
        List<MainPageGroupModel> Sort(IList<MainPageGroupModel> source);

        // アカウント情報を更新
        void UpdateAccountList(IList<IAccount> accounts);

        // 表示アイテム全更新
        Dictionary<int, IList<MainPageItemModel>> CreateAllDisplayItems(IList<MainPageGroupModel> allGroupModels);

        // 表示アイテムを一部更新
        Dictionary<int, IList<MainPageItemModel>> CreateTargetDisplayItems(int targetIdentifier, IList<MainPageGroupModel> allGroupModels);

        void UpdateGroupTitle();
    }
}

/*
 * Builds the fixed category choices for the filter-condition screen. It creates three items (all,
 * contact and subject) with localized names and exposes them as a read-only reactive list. A
 * read-only property holds the first item as the default selection. Dispose releases both
 * wrappers.
 */
using Reactive.Bindings;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Utility;


namespace DRARINIX.Models
{
    /// <summary>
    /// フィルタ条件設定画面の条件指定モデル
    /// </summary>
    public class DrarinixFilterCategoryModel : ICategoryModel, IDisposable
    {
        /// <summary>
        /// 種別アイテム一覧
        /// </summary>
        public ReadOnlyReactiveCollection<CategoryItemModel> All { get; }

        /// <summary>
        /// 選択された種別アイテム
        /// </summary>
        public ReadOnlyReactiveProperty<CategoryItemModel> Default { get; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DrarinixFilterCategoryModel()
        {
            // The "all" item is added first, so FirstOrDefault below picks it as the default.
            ObservableCollection<CategoryItemModel> list = new ReactiveCollection<CategoryItemModel>
            {
                new CategoryItemModel
                {
                    Type = CategoryType.All,
                    CategoryName = ResourceUtil.GetString("CategoryAll")
                },
                new CategoryItemModel
                {
                    Type = CategoryType.Contact,
                    CategoryName = ResourceUtil.GetString("CategoryContact")
                },
                new CategoryItemModel
                {
                    Type = CategoryType.Subject,
                    CategoryName = ResourceUtil.GetString("CategorySubject")
                }
            };

            All = list.ToReadOnlyReactiveCollection();
            // The default is seeded once from a new ReactiveProperty and does not follow later
            // changes to a selection; FirstOrDefault cannot return null here because the list
            // always holds three items.
            Default = new ReactiveProperty<CategoryItemModel>(All.FirstOrDefault()).ToReadOnlyReactiveProperty();
        }

        /// <summary>
        /// リソースの解放
        /// </summary>
        public void Dispose()
        {
            // Both wrappers are set in the constructor, so the null checks only guard against a
            // partly built instance.
            All?.Dispose();
            Default?.Dispose();
        }
    }
}

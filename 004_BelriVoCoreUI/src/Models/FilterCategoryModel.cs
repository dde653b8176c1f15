/*
 * Filter keyword category list fixed at construction: a single All category named by the Keyword
 * resource, exposed read-only, which is also the default selection.
 */
using Reactive.Bindings;
using BelriVo.Core.Resources;
using BelriVo.Core.UI.Resources;
using System;
using System.Linq;
using Unity;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// (キーワード設定画面モデル)フィルターのカテゴリーモデル
    /// </summary>
    public class FilterCategoryModel : ICategoryModel
    {
        /// <summary>
        /// 全カテゴリーリストモデル
        /// </summary>
        public ReadOnlyReactiveCollection<CategoryItemModel> All { get; }

        /// <summary>
        /// 初期カテゴリーリストモデル
        /// </summary>
        public ReadOnlyReactiveProperty<CategoryItemModel> Default { get; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FilterCategoryModel()
        {
            var allItems = new ReactiveCollection<CategoryItemModel>()
            {
                new CategoryItemModel()
                {
                    Type = CategoryType.All,
                    CategoryName = AppResources.Keyword,
                },
            };

            this.All = allItems.ToReadOnlyReactiveCollection();
            // Default wraps the first item once; with a single item it is always the All entry,
            // and the read-only wrapper means callers cannot change it.
            this.Default = new ReactiveProperty<CategoryItemModel>(this.All.FirstOrDefault()).ToReadOnlyReactiveProperty();
        }

        /// <summary>
        /// リソース解放
        /// </summary>
        public void Dispose()
        {
            // Releases the two read-only wrappers built in the constructor.
            this.All?.Dispose();
            this.Default?.Dispose();
        }
    }
}

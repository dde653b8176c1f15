/*
 * Folder-distribution category list fixed at construction, offered read-only with the first entry
 * as default; it has the same shape as the filter model but three categories instead of one.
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
    /// (キーワード設定画面モデル)フォルダーのカテゴリーモデル
    /// </summary>
    public class FolderCategoryModel : ICategoryModel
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
        public FolderCategoryModel()
        {
            var allItems = new ReactiveCollection<CategoryItemModel>()
            {
                new CategoryItemModel()
                {
                    // Order matters: MailAddress, Domain, Subject, and the first entry,
                    // MailAddress, becomes Default.
                    Type = CategoryType.MailAddress,
                    CategoryName = AppCoreResources.FolderDistributionCategoryMailAddress,
                },
                new CategoryItemModel()
                {
                    Type = CategoryType.Domain,
                    CategoryName = AppCoreResources.FolderDistributionCategoryDomain,
                },
                new CategoryItemModel()
                {
                    Type = CategoryType.Subject,
                    CategoryName = AppCoreResources.FolderDistributionCategorySubject,
                },
            };

            // The local source collection is not kept, so after construction the list contents
            // cannot change.
            this.All = allItems.ToReadOnlyReactiveCollection();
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

/*
 * Declares a model for editing a folder's keyword conditions. InitializeProperty takes an IAccount
 * and a folder id, and binding goes through a title, keyword items and a restore-completed flag.
 * Methods add, remove and deduplicate conditions, validate edits, update the folder and distribute
 * messages, most of them asynchronously.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BelriVo.Core.Data;
using Reactive.Bindings;

using Prism.Navigation;

namespace BelriVo.Core.UI.Models
{
    public interface IMailFolderConditionSettingPageModel : IDisposable
    {
        ReactiveProperty<string> Title { get; }

        ReactiveCollection<ConditionalKeywordItemModel> KeywordItems { get; }

        ICategoryModel CategoryModel { get; }

        ReactiveProperty<bool> IsRestoreCompleted { get; }

        Task InitializeProperty(IAccount account, long folderId);

        void AddKeywordItem();

        void RemoveKeywordItem(int index);

        void RemoveDuplicateConditions();

        Task RestoreConditionsAsync();

        Task<bool> ExistsTargetFolderAsync();

        bool HasConditions();

        Task UpdateFolderConditionAsync();

        Task PickContactAsync(int index);

        System.Collections.Generic.IList<FieldConditionData> GetFieldConditionData();

        /// <summary>
        /// Returns a named tuple, so callers read IsSuccess and Message by name from one awaited
        /// result instead of through separate members.
        /// </summary>
        Task<(bool IsSuccess, string Message)> CheckEditingValidationAsync();

        /// <summary>
        /// The CancellationToken lets a caller request that the asynchronous distribution stop
        /// early, for example when the page is left.
        /// </summary>
        Task DistributeMessagesAsync(CancellationToken cancellationToken);

        NavigationParameters GetNavigationParameters();
    }
}

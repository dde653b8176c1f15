/*
 * Declares a settings model for a single folder. It exposes the folder name, notification text,
 * condition and deleted flags, and a list of conditions. InitializeAsync receives the account, an
 * optional folder id and a notification service. OnSubscribe and OnUnsubscribe form a pair for the
 * owner to call around the page's visible lifetime.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using BelriVo.Core.Common.Notification;
using BelriVo.Core.DataStore;
using Reactive.Bindings;
using Prism.Navigation;

namespace BelriVo.Core.UI.Models
{
    public interface IMailFolderSettingsPageModel : IDisposable
    {
        ReactiveProperty<string> FolderName { get; }

        ReactiveProperty<string> Notification { get; }

        ReactiveProperty<bool> IsConditionExists { get; }

        ReactiveProperty<bool> IsFolderDeleted { get; }

        /// <summary>
        /// An ObservableCollection raises CollectionChanged when items are added, removed or
        /// replaced. Each item is a FieldType and string tuple, so changing an entry means
        /// replacing the whole item.
        /// </summary>
        ObservableCollection<(FieldType, string)> Conditions { get; }

        /// <summary>
        /// The folder id is nullable, so a caller may initialize without one.
        /// </summary>
        Task InitializeAsync(IAccount account, long? folderId, IFolderNotificationService folderNotificationService);

        Task ReloadAsync();

        Task<string> UpdateFolderNameAsync(string folderName);

        Task<bool> ExistsTargetFolderAsync();

        Task ChangeFolderNotificationStandardAsync();

        Task ChangeFolderNotificationFolderSpecificAsync();

        NavigationParameters BundleParameters();

        void OnSubscribe();

        void OnUnsubscribe();
    }
}

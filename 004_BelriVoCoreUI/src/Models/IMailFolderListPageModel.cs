/*
 * Declares a folder list model for one IAccount. It exposes grouped folders plus loading and
 * empty-view flags. Methods refresh or reset the list, create and delete folders and build
 * NavigationParameters for a chosen IFolder.
 */
using System;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;
using Reactive.Bindings;

using Prism.Navigation;
using System.Threading;

namespace BelriVo.Core.UI.Models
{
    public interface IMailFolderListPageModel : IDisposable
    {
        ReactiveCollection<FolderItemGroupModel> FolderGroups { get; }

        ReactiveProperty<bool> IsLoading { get; }

        ReactiveProperty<bool> IsEmptyViewVisible { get; }

        Task Initialize(IAccount account);

        Task Refresh();

        void Reset();

        NavigationParameters BundleParameters(IFolder folder);

        /// <summary>
        /// The folder and an error message come back together as a tuple, so one awaited call
        /// reports both outcomes.
        /// </summary>
        Task<(IFolder folder, string errormessage)> CreateFolderAsync(string folderName);

        Task<DeleteFolderOperationResult> DeleteFolderAsync(IFolder folder, CancellationToken token);

        /// <summary>
        /// The tuple elements are unnamed, so callers read them as Item1 and Item2.
        /// </summary>
        Task<(bool, string)> CanCreateNewFolderAsync();
    }
}

/*
 * Loads an account's folders from the data store, keeps only the user-made ones in one group, and
 * exposes loading and empty-view flags for a page to bind to. Initialize must run first to set the
 * account, because loading, creation, deletion, validation and navigation parameters all read it.
 * InitItems resets state, sorts the folders, fills the group and then adds it to FolderGroups.
 * Deletion moves a folder's messages to Trash in batches before deleting the folder and removing
 * its item. The shared collections are changed under lock(this), since deletion runs on a
 * thread-pool task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Dependency;
using BelriVo.Core.Common.Utility;
using Prism.Navigation;
using BelriVo.Core.UI.Extensions;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System.Reactive.Linq;
using System.Threading;
using BelriVo.Core.Utility;
using Unity;
using BelriVo.Core.Common.Utility.FolderValidator;
using System.Reactive.Disposables;

namespace BelriVo.Core.UI.Models
{
    public class MailFolderListPageModel : IMailFolderListPageModel, IDisposable
    {
        private const string LogTag = nameof(MailFolderListPageModel);
        private IFolderCreationModelHelper _folderCreation;

        public ReactiveCollection<FolderItemGroupModel> FolderGroups { get; } = new ReactiveCollection<FolderItemGroupModel>();

        internal FolderItemGroupModel _userMadeFolderGroup { get; }

        public ReactiveProperty<bool> IsLoading { get; set; } = new ReactiveProperty<bool>(true);
        public ReactiveProperty<bool> IsEmptyViewVisible { get; } = new ReactiveProperty<bool>();

        private BelriVo.Core.DataStore.CommonDataStore _dataStore { get; }

        internal IAccount _account { get; set; }

        [Unity.Dependency]
        public IFolderDisplayResolver FolderDisplayResolver { get; set; }

        private ReactiveProperty<bool> _isEmpty { get; set; }

        private CompositeDisposable _disposable = new CompositeDisposable();

        public MailFolderListPageModel() : this(new CommonDataStore(), null)
        {}

        /// <summary>
        /// Creates the single user-made group up front and registers it and FolderGroups for
        /// disposal; a null helper falls back to a new FolderCreationModelHelper.
        /// </summary>
        internal MailFolderListPageModel(BelriVo.Core.DataStore.CommonDataStore dataStore, IFolderCreationModelHelper folderCreationModelHelper = null)
        {
            _dataStore = dataStore;

            _userMadeFolderGroup = new FolderItemGroupModel(this);
            _disposable.Add(_userMadeFolderGroup);
            _disposable.Add(FolderGroups);

            // Recomputed only when FolderGroups itself changes; it is true when no group holds any
            // item, including when there are no groups at all.
            _isEmpty = FolderGroups.ToCollectionChanged().Select(arg => {
                lock (this)
                {
                    return !FolderGroups.Any(g =>  g.Any());
                }
            }).ToReactiveProperty().AddTo(_disposable);
            // Shows the empty view only when the list is empty and not loading, e.g. empty=true
            // with loading=true gives false, and empty=true with loading=false gives true.
            IsEmptyViewVisible = _isEmpty.CombineLatest(IsLoading, (empty, loading) => empty && !loading).ToReactiveProperty().AddTo(_disposable);
            _folderCreation = folderCreationModelHelper ?? new FolderCreationModelHelper();
        }

        public async Task Initialize(IAccount account)
        {
            _account = account;
            await InitItems();
        }

        public void Reset()
        {
            // Sets loading first so the empty view stays hidden while the list is cleared and
            // reloaded.
            IsLoading.Value = true;
            FolderGroups.Clear();
            _userMadeFolderGroup.Clear();
        }

        public Task Refresh() => InitItems();

        public async Task InitItems()
        {
            Reset();
            IList<IFolder> folders = await _dataStore.GetFolderListAsync(_account);
            // A null or empty result skips straight to adding the still-empty group, which leaves
            // the empty view visible once loading ends.
            if (folders != null && folders.Any())
            {
                folders = GetOrderByList(folders);
                lock (this)
                {
                    foreach (var f in folders)
                    {
                        FolderItemModel folderItemModel = new FolderItemModel(f, FolderDisplayResolver.GetDisplayName(_account, f));
                        // Folders of any other type are dropped here, although they still take
                        // part in the sort above.
                        if (f.FolderType == FolderType.UserMade)
                        {
                            _userMadeFolderGroup.Add(folderItemModel);
                        }
                    }
                }
            }

            lock (this)
            {
                // Adding the group after it is filled makes FolderGroups raise one change, which
                // recomputes the empty flag with the final contents.
                FolderGroups.Add(_userMadeFolderGroup);
            }
            IsLoading.Value = false;
        }

        protected virtual IList<IFolder> GetOrderByList(IList<IFolder> list)
        {
            if (list == null)
            {
                return null;
            }
            // Sorts by the resolver's order key and breaks ties by FolderName, e.g. two folders
            // sharing key 5 named "b" and "a" come out as "a", then "b".
            return list
                .OrderBy(f => FolderDisplayResolver.GetSystemFolderOrderKey(_account, f))
                .ThenBy(f => f.FolderName)
                .ToList();
        }

        public Task<(IFolder, string)> CreateFolderAsync(string folderName) => _folderCreation.CreateUserFolderAsync(_account, folderName);

        public Task<DeleteFolderOperationResult> DeleteFolderAsync(IFolder folder, CancellationToken token)
        {
            // Runs the whole deletion on the thread pool and reports Success, Cancel or an error
            // code, together with the folders deleted so far where given.
            return Task.Run(async () =>
            {
                var folders = await _dataStore.GetFolderListAsync(_account);
                var trashFolder = folders.FirstOrDefault(l => l.FolderType == FolderType.Trash);
                
                // If the store no longer has the folder, only its list item is removed and success
                // is reported with no folder list.
                if (!folders.Any(f => f.FolderId == folder.FolderId))
                {
                    lock (this)
                    {
                        var folderModel = _userMadeFolderGroup.FirstOrDefault(f => f.Folder.FolderId == folder.FolderId);
                        if (folderModel != null)
                        {
                            _userMadeFolderGroup.Remove(folderModel);
                        }
                    }
                    return new DeleteFolderOperationResult(DeleteFolderOperationResult.Success);
                }

                // The list holds just the given folder, so the loop below runs once.
                var list = GetDeleteFolderList(folder);
                var deleteResult = new List<IFolder>();
                var container = _dataStore.GetFilterConditionContainer();
                foreach (var f in list)
                {
                    var count = await _dataStore.GetMessageCountAsync(_account, f.FolderId);
                    if (0 < count)
                    {
                        // Trash is required only when there are messages to move; without it,
                        // nothing is moved or deleted.
                        if (trashFolder == null)
                        {
                            return new DeleteFolderOperationResult(DeleteFolderOperationResult.TrashFoldlerNotFoundError);
                        }
                        // Streams the folder's messages, with cancellation ending the stream
                        // quietly, then moves them to Trash in batches, e.g. 250 messages give
                        // batches of 100, 100 and 50. DefaultIfEmpty keeps the await from throwing
                        // when no messages arrive.
                        await _dataStore.GetMessageRx(_account, f.FolderId, int.MaxValue, null, null, 0, token).Catch<IMessage, OperationCanceledException>(e => Observable.Empty<IMessage>())
                            .Buffer(GetBufferSize()).SelectMany(messages => 
                                Observable.FromAsync(async () => {
                                    if(!token.IsCancellationRequested) await _dataStore.MoveMessageAsync(_account, messages, trashFolder, true, ClearUidFlag.Clear, container); }
                                )
                            ).DefaultIfEmpty().GetAwaiter();
                    }
                    if (token.IsCancellationRequested)
                    {
                        return new DeleteFolderOperationResult(DeleteFolderOperationResult.Cancel);
                    }
                    // Recounts to confirm that every message left; any that remain abort with the
                    // folders deleted so far.
                    count = await _dataStore.GetMessageCountAsync(_account, f.FolderId);
                    if (0 < count)
                    {
                        return new DeleteFolderOperationResult(DeleteFolderOperationResult.InCompletedMovingMessagesToTrashError, deleteResult);
                    }
                    await _dataStore.DeleteFolderAsync(_account, new List<long>() { f.FolderId }, true);

                    // Removing the last item makes the group detach itself from FolderGroups
                    // through its own subscription.
                    lock (this)
                    {
                        var folderModel = _userMadeFolderGroup.FirstOrDefault(folderItem => folderItem.Folder.FolderId == f.FolderId);
                        if (folderModel != null)
                        {
                            _userMadeFolderGroup.Remove(folderModel);
                        }
                    }

                    deleteResult.Add(f);

                }
                return new DeleteFolderOperationResult(DeleteFolderOperationResult.Success, deleteResult);
            });
        }

        /// <summary>
        /// Number of messages passed to each MoveMessageAsync call during deletion.
        /// </summary>
        internal int GetBufferSize() => 100;

        private IList<IFolder> GetDeleteFolderList(IFolder parent)
        {
            return new List<IFolder>() { parent };
        }

        public NavigationParameters BundleParameters(IFolder folder)
        {
            // A null folder yields a null folder id alongside the current account.
            return new NavigationParameters()
                .SetAccount(_account)
                .SetFolderId(folder?.FolderId);
        }

        public Task<(bool, string)> CanCreateNewFolderAsync()
        {
            // Resolves a folder-count limit validator for the current account from the global
            // container, then delegates to the overload below.
            var validator = BelriVo.Core.Dependency.DependencyManager.Instance.Container.Resolve<IFolderValidatorFactory>().GetFolderNumberLimitValidator(_account);
            return CanCreateNewFolderAsync(validator);
        }

        internal async Task<(bool, string)> CanCreateNewFolderAsync(IFolderValidator validator)
        {
            var result = await validator.ValidateAsync();

            if (result.IsValid)
            {
                return (true, "");
            }
            // On failure, returns false with the validator's message combined with its error data;
            // on success, the text is empty.
            return (false, result.Message.CreateErrorTextWithCode(result.ErrorData));
        }

        /// <summary>
        /// Disposes the subscriptions and the collections first, then each group still held in
        /// FolderGroups.
        /// </summary>
        public void Dispose()
        {
            _disposable.Dispose();
            foreach (var group in FolderGroups)
            {
                group.Dispose();
            }
        }
    }
}

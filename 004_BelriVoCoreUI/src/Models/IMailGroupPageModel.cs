/*
 * Declares the model behind a grouped message list page. It exposes titles, visibility flags and
 * loading state as ReactiveProperty values, plus an ObservableCollection of MailGroupItemModel
 * entries. Initialize takes a CommonDataStore and an IMailGroupPageModelAccessor, and the model
 * also inherits IMultipleSelection. Methods reload, load more, receive new or older messages, and
 * delete, restore, move or mark items, either given explicitly or taken from the current
 * selection. OnSubscribe and OnUnsubscribe are paired lifecycle hooks.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;
using Reactive.Bindings;
using System.Collections.ObjectModel;
using Prism.Navigation;
using BelriVo.Core.UI.Models.MailGroup;

namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// Extends IMultipleSelection as well as IDisposable, so an implementation must also satisfy
    /// that selection contract.
    /// </summary>
    public interface IMailGroupPageModel : IDisposable, IMultipleSelection
    {
        ReactiveProperty<string> PageTitle { get; }
        ReactiveProperty<string> TabTitle { get; }
        ReactiveProperty<string> MessagesEmptyText { get; }
        ReactiveProperty<string> LoadMoreOldMessagesText { get; }
        ReactiveProperty<string> NoMoreOldMessagesText { get; }
        ObservableCollection<MailGroupItemModel> MailGroupItems { get; }
        ReactiveProperty<bool> IsRefreshing { get; }
        ReactiveProperty<bool> IsPullToRefreshEnabled { get; }
        ReactiveProperty<bool> IsLoading { get; }
        ReactiveProperty<bool> IsLoadingEmpty { get; }
        ReactiveProperty<bool> IsLastItemVisible { get; }
        ReactiveProperty<bool> IsFetchLocalMessagesAll { get; }
        ReactiveProperty<bool> IsSearchConditionVisible { get; }

        ReactiveProperty<bool> IsSelectAllIconVisible { get; }
        ReactiveProperty<bool> IsRestoreFromTrashIconVisible { get; }
        ReactiveProperty<bool> IsMoveToFolderMenuVisible { get; }
        ReactiveProperty<bool> IsMarkAsReadMenuVisible { get; }
        ReactiveProperty<bool> IsMarkAsUnreadMenuVisible { get; }
        ReactiveProperty<bool> IsSpamReportMenuVisible { get; }
        ReactiveProperty<bool> IsMessageEmptyTextVisible { get; }
        ReactiveProperty<bool> IsLoadMoreButtonVisible { get; }
        ReactiveProperty<bool> IsLoadMoreEmptyButtonVisible { get; }
        ReactiveProperty<bool> IsNoMoreOldMessageTextVisible { get; }
        ReactiveProperty<bool> IsRetrievePastMessagesFromServer { get; }

        /// <summary>
        /// These three are plain bool properties rather than ReactiveProperty, so changing them
        /// raises no change notification through this interface. IsInitialized has no setter.
        /// </summary>
        bool IsPageAppeared { get; set; }
        bool IsInitialized { get; }
        bool IsAutoMoveToTrashMode { get; set; }

        IMailGroupPageModelAccessor Accessor { get; }

        /// <summary>
        /// The accessor argument has the same type as the Accessor property above, so the property
        /// can expose what was passed here.
        /// </summary>
        Task Initialize(CommonDataStore dataStore, IMailGroupPageModelAccessor accessor);
        void Reload();
        void LoadMore();

        Task FetchMailGroupItems();

        void ReceiveNewMessage();

        /// <summary>
        /// Takes a DateTime period start as its only input and returns void, so callers cannot
        /// await completion through this method.
        /// </summary>
        void ReceiveOldMessage(DateTime periodStart);

        void OnSubscribe();

        void OnUnsubscribe();

        void DeleteItems(IList<MailGroupItemModel> items);

        void RestoreMailAsync(IList<MailGroupItemModel> items);

        void StartSetAutoMoveToTrashMode();

        bool IsGroupItemsExist();

        bool IsSelectedGroupItemsExist();

        /// <summary>
        /// The check for a single item is asynchronous, as is the check for the whole selection
        /// below it. Callers must await either one before calling the synchronous delete methods.
        /// </summary>
        Task<bool> CanDeleteItemAsync(MailGroupItemModel item);

        Task<bool> CanDeleteSelectedItemsAsync();

        void DeleteSelectedItems();

        void RestoreSelectedItems();

        void UpdateTitle();

        void MoveItems(IList<MailGroupItemModel> items, IFolder dstFolder);

        void MoveSelectedItems(IFolder dstFolder);

        Task MarkAsReadAsync();

        Task MarkAsUnreadAsync();

        Task<bool> SpamReportAsync();

        NavigationParameters GetNavigationParameter(MailGroupItemModel item);

        /// <summary>
        /// Takes a NavigationParameters instance and returns one, so a caller can pass in existing
        /// parameters and use the returned object for navigation.
        /// </summary>
        NavigationParameters SetComposerParameter(NavigationParameters parameter);
    }
}

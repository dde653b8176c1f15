/*
 * Declares the model contract behind a mail list page. It holds bindable ReactiveProperty state
 * for titles, empty and load-more texts, loading flags and toolbar or menu visibility, along with
 * an ObservableCollection of MailItemModel rows. Its operations load, refresh, select, flag, mark,
 * move, delete, restore and save those rows. Initialize takes a CommonDataStore and an
 * IMailListPageModelAccessor, the same types the DataStore and Accessor properties return. Through
 * IMultipleSelection it also carries selection mode, and through IDisposable it declares resources
 * for the owner to release.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using BelriVo.Core.Common.MailComposer;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Models.MailList;
using BelriVo.Core.UI.Views;
using Prism.Navigation;
using Reactive.Bindings;

namespace BelriVo.Core.UI.Models
{
    public interface IMailListPageModel : IDisposable, IMultipleSelection
    {
        /// <summary>
        /// Each ReactiveProperty member is get-only, so callers change its Value rather than
        /// replacing the property itself.
        /// </summary>
        ReactiveProperty<string> PageTitle { get; }

        ReactiveProperty<string> TabTitle { get; }

        ReactiveProperty<string> MessagesEmptyText { get; }

        ReactiveProperty<string> LoadMoreOldMessagesText { get; }

        ReactiveProperty<string> NoMoreOldMessagesText { get; }

        /// <summary>
        /// MailItems is an ObservableCollection, so adding or removing rows raises
        /// CollectionChanged for any bound view.
        /// </summary>
        ObservableCollection<MailItemModel> MailItems { get; }

        ReactiveProperty<bool> IsRefreshing { get; }

        ReactiveProperty<bool> IsLoading { get; }

        ReactiveProperty<bool> IsLoadingEmpty { get; }

        ReactiveProperty<bool> IsSearchResult { get; }

        ReactiveProperty<bool> IsMessageEmptyTextVisible { get; }

        ReactiveProperty<bool> IsLoadMoreButtonVisible { get; }

        ReactiveProperty<bool> IsLoadMoreEmptyButtonVisible { get; }

        ReactiveProperty<bool> IsNoMoreOldMessageTextVisible { get; }

        ReactiveProperty<bool> IsRetrievePastMessagesFromServer { get; }

        ReactiveProperty<string> FilterName { get; }

        ReactiveProperty<string> SearchConditionText { get; }

        ReactiveProperty<bool> IsLastItemVisible { get; }

        ReactiveProperty<bool> IsFetchLocalMessagesAll { get; }

        ReactiveProperty<bool> IsFetchServerMessagesAll { get; }

        ReactiveProperty<bool> IsMailListToolbarItemVisible { get; }

        ReactiveProperty<bool> IsSearchResultToolbarItemVisible { get; }

        ReactiveProperty<bool> IsSaveMailIconVisible { get; }

        ReactiveProperty<bool> IsSelectAllIconVisible { get; }

        ReactiveProperty<bool> IsRestoreFromTrashIconVisible { get; }

        ReactiveProperty<bool> IsMoveToFolderMenuVisible { get; }

        ReactiveProperty<bool> IsMarkAsReadMenuVisible { get; }

        ReactiveProperty<bool> IsMarkAsUnreadMenuVisible { get; }

        ReactiveProperty<bool> IsSpamReportMenuVisible { get; }

        ReactiveProperty<bool> IsPullToRefreshEnabled { get; }

        ReactiveProperty<bool> IsShowFlagToSelectedItemVisible { get; }

        IMailListPageModelAccessor Accessor { get; }

        CommonDataStore DataStore { get; }

        /// <summary>
        /// IsPageAppeared and IsAutoMoveToTrashMode are plain settable bools; unlike the
        /// ReactiveProperty members, they offer no observable stream through this interface.
        /// </summary>
        bool IsPageAppeared { get; set; }

        bool IsAutoMoveToTrashMode { get; set; }

        Task Initialize(CommonDataStore dataStore, IMailListPageModelAccessor accessor, bool isNoMoreOldMessage);

        void LoadMore();

        void Reload();

        Task FetchMailItems();

        void ReceiveNewMessage();

        /// <summary>
        /// Only a start is passed here, while IMailListPageModelAccessor.ReceiveOldMessage takes
        /// both a start and an end, so the end is left to the implementation.
        /// </summary>
        void ReceiveOldMessage(DateTime periodStart);

        /// <summary>
        /// OnSubscribe and OnUnsubscribe come as a pair, matching the names IMainPageModel uses.
        /// </summary>
        void OnSubscribe();

        void OnUnsubscribe();

        void StartSetAutoMoveToTrashMode();

        Task<IAccount> GetAcountAsync(int accountId);

        Task ChangeFlagStatusAsync(IList<IFlagsContainer> flagsContainers);

        bool CanSaveMailAll();

        /// <summary>
        /// SaveMailAsync takes a CancellationToken and yields a bool, and CanSaveMailAll is the
        /// synchronous check declared beside it.
        /// </summary>
        Task<bool> SaveMailAsync(CancellationToken token);

        bool IsMailItemsExist();

        bool IsSelectedMailItemsExist();

        Task AddFlagToSelectedItemsAsync();

        Task RemoveFlagFromSelectedItemsAsync();

        Task MarkAsReadAsync();

        Task MarkAsUnreadAsync();

        bool CanDeleteItem(MailItemModel item);

        bool CanDeleteSelectedItems();

        void DeleteSelectedItems();

        void RestoreSelectedItems();

        void UpdateTitle();

        void MoveSelectedItems(IFolder dstFolder);

        Task<bool> SpamReport();

        /// <summary>
        /// These three methods return NavigationParameters: one opens a composer for an item in a
        /// given MailComposerType, one navigates from an item, and one adds composer settings to a
        /// passed-in parameter set.
        /// </summary>
        NavigationParameters GetComposerForEditParameter(MailItemModel item, MailComposerType type);

        NavigationParameters GetNavigationParameter(MailItemModel item);

        NavigationParameters SetComposerParameter(NavigationParameters parameter);
    }
}

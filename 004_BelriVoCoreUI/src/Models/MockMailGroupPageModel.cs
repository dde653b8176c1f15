/*
 * Implements the mail group page model, multiple selection and disposal interfaces with members
 * that keep no state. Each method either does nothing, returns a completed task holding true, or
 * throws NotSupportedException. Because nothing is stored between calls, call order has no effect.
 * Callers must avoid the throwing members, which include both initialization methods and every
 * existence or disposal query.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Resources;
using Prism.Navigation;
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BelriVo.Core.UI.Models {
    using MailGroup;

    public class MockMailGroupPageModel : IMailGroupPageModel, IDisposable, IMultipleSelection {
        public ReactiveProperty<string> Title { get; }

        public ReactiveProperty<string> PageTitle { get; }

        public ReactiveProperty<string> TabTitle { get; }

        public ReactiveProperty<string> MessagesEmptyText { get; }

        public ReactiveProperty<string> LoadMoreOldMessagesText { get; }

        public ReactiveProperty<string> NoMoreOldMessagesText { get; }

        public ObservableCollection<MailGroupItemModel> MailGroupItems { get; }

        public ReactiveProperty<bool> IsRefreshing { get; }

        public ReactiveProperty<bool> IsPullToRefreshEnabled { get; }

        public ReactiveProperty<bool> IsLoading { get; }

        public ReactiveProperty<bool> IsLoadingEmpty { get; }

        public ReactiveProperty<bool> IsSearchConditionVisible { get; }

        public ReactiveProperty<bool> IsFetchLocalMessagesAll { get; set; }

        public ReactiveProperty<bool> IsSelectionMode { get; set; }

        public ReactiveProperty<bool> IsSelected { get; set; }

        /// <summary>
        /// Only this property has an initializer. No other get-only property here is assigned, so
        /// reading one yields null.
        /// </summary>
        public ReactiveProperty<bool> IsSelectAllIconVisible { get; } = new ReactiveProperty<bool>();

        public ReactiveProperty<bool> IsRestoreFromTrashIconVisible { get; }

        public ReactiveProperty<bool> IsMoveToFolderMenuVisible { get; }

        public ReactiveProperty<bool> IsMarkAsReadMenuVisible { get; }

        public ReactiveProperty<bool> IsMarkAsUnreadMenuVisible { get; }

        public ReactiveProperty<bool> IsSpamReportMenuVisible { get; }

        public ReactiveProperty<bool> IsLastItemVisible { get; }

        /// <summary>
        /// Starts false and changes only when a caller sets it.
        /// </summary>
        public bool IsPageAppeared { get; set; } = false;

        /// <summary>
        /// Nothing assigns this, so it always reads false.
        /// </summary>
        public bool IsInitialized { get; }

        public bool IsAutoMoveToTrashMode { get; set; }

        /// <summary>
        /// Stored only; no member of this class reads it.
        /// </summary>
        public IMailGroupPageModelAccessor Accessor { get; set; }

        public ReactiveProperty<bool> IsMessageEmptyTextVisible { get; }

        public ReactiveProperty<bool> IsLoadMoreButtonVisible { get; }

        public ReactiveProperty<bool> IsLoadMoreEmptyButtonVisible { get; }

        public ReactiveProperty<bool> IsNoMoreOldMessageTextVisible { get; }

        public ReactiveProperty<bool> IsRetrievePastMessagesFromServer { get; }

        /// <summary>
        /// Both initialization entry points throw, so this type can't be initialized through either
        /// one.
        /// </summary>
        public Task InitializeModel(CommonDataStore dataStore, IMailGroupPageModelAccessor accessor) { throw new NotSupportedException(); }
        public Task Initialize(CommonDataStore dataStore, IMailGroupPageModelAccessor accessor) { throw new NotSupportedException(); }

        /// <summary>
        /// Reload, fetch-free notifications and subscription hooks do nothing and change no state.
        /// </summary>
        public void Reload() { }

        public Task FetchMailGroupItems() { throw new NotSupportedException(); }

        public void ReceiveNewMessage() { }

        public void OnSubscribe() { }

        public void OnUnsubscribe() { }

        /// <summary>
        /// Both navigation parameter builders throw instead of returning parameters.
        /// </summary>
        public NavigationParameters GetNavigationParameter(MailGroupItemModel item) { throw new NotSupportedException(); }

        public NavigationParameters SetComposerParameter(NavigationParameters parameter) { throw new NotSupportedException(); }

        /// <summary>
        /// Does nothing, so repeated calls are harmless. IsDisposed throws, so disposal state can't
        /// be queried.
        /// </summary>
        public void Dispose() { }

        /// <summary>
        /// Selection calls do nothing, so IsSelectionMode and IsSelected keep whatever value a
        /// caller assigned.
        /// </summary>
        public void StartSelectionMode() { }

        public void StartSetAutoMoveToTrashMode() { }

        public void FinishSelectionMode() { }

        public void SelectAllItems() { }

        public void UnselectAllItems() { }

        public void DeleteItems(IList<MailGroupItemModel> items) { }

        public void RestoreMailAsync(IList<MailGroupItemModel> items) { }

        /// <summary>
        /// These two queries throw rather than report an empty list or selection.
        /// </summary>
        public bool IsGroupItemsExist() { throw new NotSupportedException(); }

        public bool IsSelectedGroupItemsExist() { throw new NotSupportedException(); }

        /// <summary>
        /// Completes at once with true without inspecting the item. Callers are told deletion is
        /// allowed, yet DeleteItems removes nothing.
        /// </summary>
        public Task<bool> CanDeleteItemAsync(MailGroupItemModel item) {
            return Task.FromResult(true);
        }

        public Task<bool> CanDeleteSelectedItemsAsync() {
            return Task.FromResult(true);
        }

        public void DeleteSelectedItems() { }

        public void RestoreSelectedItems() { }

        public void UpdateTitle() { }

        public void LoadMore() { }

        public void ReceiveOldMessage(DateTime periodStart) { }

        public void MoveItems(IList<MailGroupItemModel> items, IFolder dstFolder) { }

        public void MoveSelectedItems(IFolder dstFolder) { }

        /// <summary>
        /// Returns a Task&lt;bool&gt; already completed with true, exposed as a plain Task. No
        /// message's read state changes.
        /// </summary>
        public Task MarkAsReadAsync() {
            return Task.FromResult(true);
        }

        public Task MarkAsUnreadAsync() {
            return Task.FromResult(true);
        }

        public bool IsDisposed() { throw new NotSupportedException(); }

        /// <summary>
        /// Spam reporting throws NotSupportedException with a fixed message, unlike the
        /// mark-as-read and mark-as-unread calls, which complete normally.
        /// </summary>
        public Task<bool> SpamReportAsync() { throw new NotSupportedException("標準版ではサポートしない。"); }
    }
}

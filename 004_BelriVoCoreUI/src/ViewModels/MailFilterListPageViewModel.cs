/*
 * Drives the mail filter list page. It mirrors the model's filter groups, and the items in each
 * group, into FilterGroup and FilterItem wrappers kept at the same indexes, applying every change
 * through the collections' scheduler methods. A new navigation to the page initializes the model
 * with a data store. The create and edit commands open the condition setting page through a
 * helper, passing the selected filter when editing. Deletion asks the user before calling the
 * model, and disposal releases the group collection and every wrapper.
 */
using System;
using System.Collections.Specialized;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Models;
using Plugin.Permissions.Abstractions;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Resources;

namespace BelriVo.Core.UI.ViewModels
{
    public class MailFilterListPageViewModel : CustomNavigationViewModelBase, INavigatedAware, IDisposable
    {
        private const string LOG_TAG = nameof(MailFilterListPageViewModel);

        private IMailFilterConditionSettingPageViewModelHelper _filterConditionHelper;
        private IPageDialogService _pageDialogService{ get; set; }

        public DelegateCommand CreateFilterItemCommand{ get; set; }
        public DelegateCommand<FilterItem> EditFilterItemCommand{ get; set; }

        /// <summary>
        /// Built from the synchronization context current when the view model is constructed, so
        /// DeleteFilterItem's dialog task starts on that context.
        /// </summary>
        private TaskFactory _taskFactory{ get; } = new TaskFactory(System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        /// <summary>
        /// Kept index for index in step with _model.FilterGroups by the constructor's subscription,
        /// which applies each notification's index directly.
        /// </summary>
        public ReactiveCollection<FilterGroup> FilterGroups { get; } = new ReactiveCollection<FilterGroup>();
        private IMailFilterListPageModel _model { get; }

        private CompositeDisposable _disposable = new CompositeDisposable();
        private bool _disposed{ get; set; } = false;

        public MailFilterListPageViewModel(
            INavigationService navigationService, 
            IPageDialogService pageDialogService, 
            IMailFilterListPageModel model,
            IMailFilterConditionSettingPageViewModelHelper filterConditionHelper)
            : base(navigationService)
        {
            _model = model;
            _pageDialogService = pageDialogService;
            _filterConditionHelper = filterConditionHelper;

            CreateFilterItemCommand = new DelegateCommand(CreateFilterItem);
            EditFilterItemCommand = new DelegateCommand<FilterItem>(EditFilterItem);

            _disposable.Add(FilterGroups);

            // This subscription is not put in _disposable, so the _disposed check is what keeps
            // changes that arrive after Dispose away from the released collection.
            this._model.FilterGroups.ToCollectionChanged()
                 .Subscribe((changed) =>
                 {
                     if (_disposed)
                     {
                         return;
                     }
                     switch (changed.Action)
                     {
                         case NotifyCollectionChangedAction.Add:
                             // Add and Replace build a new wrapper, which wraps the items the
                             // group model already has, and then subscribe to that model so later
                             // item changes follow. For example, a group inserted at model index 1
                             // appears at index 1 here.
                             var newGroup = new FilterGroup(this, changed.Value);
                             FilterGroups.InsertOnScheduler(changed.Index, newGroup);
                             this.SetFilterGroupHandleChanged(changed.Value, newGroup);
                             break;
                         case NotifyCollectionChangedAction.Remove:
                             FilterGroups.RemoveAtOnScheduler(changed.Index);
                             break;
                         case NotifyCollectionChangedAction.Replace:
                             var replceFilter = new FilterGroup(this, changed.Value);
                             this.FilterGroups.SetOnScheduler(changed.Index, replceFilter);
                             this.SetFilterGroupHandleChanged(changed.Value, replceFilter);
                             break;
                         case NotifyCollectionChangedAction.Move:
                             // OldIndex is the source and Index the destination: OldIndex 2 and
                             // Index 0 bring the third group to the front.
                             FilterGroups.MoveOnScheduler(changed.OldIndex, changed.Index);
                             break;
                         case NotifyCollectionChangedAction.Reset:
                             FilterGroups.ClearOnScheduler();
                             break;
                     }
                 });
        }

        /// <summary>
        /// Mirrors one group model's item changes into its FilterGroup at the same indexes. Each
        /// added or replacing item gets a FilterItem tied to this view model.
        /// </summary>
        private void SetFilterGroupHandleChanged(FilterItemGroupModel filterItemGroupModel, FilterGroup filterGroup)
        {
            filterItemGroupModel.ToCollectionChanged()
                  .Subscribe((changed) =>
                   {
                       switch (changed.Action)
                       {
                           case NotifyCollectionChangedAction.Add:
                               filterGroup.InsertOnScheduler(changed.Index, new FilterItem(this, changed.Value));
                               break;
                           case NotifyCollectionChangedAction.Remove:
                               filterGroup.RemoveAtOnScheduler(changed.Index);
                               break;
                           case NotifyCollectionChangedAction.Replace:
                               filterGroup.SetOnScheduler(changed.Index, new FilterItem(this, changed.Value));
                               break;
                           case NotifyCollectionChangedAction.Move:
                               filterGroup.MoveOnScheduler(changed.OldIndex, changed.Index);
                               break;
                           case NotifyCollectionChangedAction.Reset:
                               filterGroup.ClearOnScheduler();
                               break;
                       }
                   });
        }
        #region INavigationAwareの実装

        public void OnNavigatedFrom(NavigationParameters parameters)
        {

        }
        /// <summary>
        /// Only a fresh navigation initializes the model. A null parameter set, or returning from
        /// another page, leaves the current groups in place.
        /// </summary>
        public void OnNavigatedTo(NavigationParameters parameters)
        {
            if (parameters == null || parameters.GetNavigationMode() != NavigationMode.New)
            {
                return;
            }
            _model.Initialize(new CommonDataStore());
        }

        #endregion

        #region コマンド

        protected internal virtual void CreateFilterItem()
        {
            // A null parameter set opens the setting page without a filter, unlike EditFilterItem,
            // which passes the selected one.
            this._filterConditionHelper.ShowMailFilterConditionSettingPageAsync(NavigationService, null);
        }

        protected internal virtual void EditFilterItem(FilterItem filter)
        {
            // Checks the filter's own Editable flag; taps on a non-editable filter are ignored.
            if (!filter.Filter.Editable)
            {
                return;
            }
            var parameters = new NavigationParameters().SetFilter(filter.Filter);
            this._filterConditionHelper.ShowMailFilterConditionSettingPageAsync(NavigationService, parameters);
        }

        internal void DeleteFilterItem(IFilter filter)
        {
            // The task is started and not awaited, so the caller returns before the user answers.
            // The model deletes the filter only if the accept button is chosen.
            _taskFactory.StartNew(async () =>
            {
                if (await this._pageDialogService.DisplayAlertAsync(
                            null,
                            AppResources.MailFilterListDeleteFilterDialogMessage,
                            AppResources.MailFilterListDeleteFilterDialogAcceptButton,
                            AppResources.Cancel))
                {
                    await _model.DeleteFilter(filter);
                }
            });
        }
        #endregion       

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs once. The group collection is released first, then every item and group still in
        /// FilterGroups is disposed, which also disposes each item's model. The finalizer path does
        /// none of this.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;

            if (disposing)
            {
                _disposable.Dispose();
                foreach (var group in FilterGroups)
                {
                    foreach (var item in group)
                    {
                        item.Dispose();
                    }
                    group.Dispose();
                }
            }
        }

        ~MailFilterListPageViewModel()
        {
            Dispose(false);
        }
    }
}

/*
 * Shows the registered individual notification addresses and lets the user add, edit or delete
 * them. The model owns the list; the constructor subscribes to its change notifications and
 * mirrors each add, remove, replace, move and reset into IndividualItems, wrapping every entry in
 * an IndividualItem that points back to this view model. Adding checks the registration limit
 * before opening the register page, tapping hands the entry to the model for editing, and deleting
 * asks for confirmation first. Leaving the page clears the model's list, and arriving with
 * parameters re-initializes the model.
 */
using BelriVo.Core;
using BelriVo.Core.Dependency;
using Unity;
using BelriVo.Core.UI.ViewModels;
using DRARINIX.Models;
using DRARINIX.Notification;
using DRARINIX.Resources;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using BelriVo.Core.UI.Resources;

namespace DRARINIX.ViewModels
{
    public class DrarinixIndividualNotificationSettingPageViewModel : CustomNavigationViewModelBase, INavigatedAware, IDisposable
    {
        #region Binding properties
        public DelegateCommand AddItemCommand { get; }
        #endregion

        #region Constants
        private const string LOG_TAG = "DrarinixIndividualNotificationSettingPageViewModel";
        #endregion

        #region Internal methods
        internal IPageDialogService _pageDialogService;
        internal IDrarinixIndividualNotificationSettingPageModel _model;
        internal IIndividualNotificationService _individualNotificationService;
        #endregion

        #region Private members
        private bool _disposed { get; set; } = false;
        /// <summary>
        /// Mirror of _model.IndividualItems, kept at matching indexes by the subscription in the
        /// constructor.
        /// </summary>
        public ReactiveCollection<IndividualItem> IndividualItems { get; } = new ReactiveCollection<IndividualItem>();
        public DelegateCommand<IndividualItem> ItemTappedCommand { get; }
        #endregion

        #region private variables
        CompositeDisposable _disposable = new CompositeDisposable();
        #endregion

        #region Constructor
        public DrarinixIndividualNotificationSettingPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IDrarinixIndividualNotificationSettingPageModel model) : base(navigationService)
        {
            _model = model;
            _pageDialogService = pageDialogService;
            _individualNotificationService = DependencyManager.Instance.Container.Resolve<IIndividualNotificationService>();
            // The lambda lets the synchronous DelegateCommand start the asynchronous AddItem.
            AddItemCommand = new DelegateCommand(async () =>
            {
                await AddItem();
            });

            ItemTappedCommand = new DelegateCommand<IndividualItem>(EditItem);

            // The mirrored collection is released together with everything else in _disposable.
            IndividualItems.AddTo(_disposable);
            _model.IndividualItems
                .ToCollectionChanged()
                .Subscribe(changed =>
                {
                    // Once disposed, incoming changes are ignored rather than applied to the
                    // released collection.
                    if (_disposed) return;

                    // Indexes come straight from the model's change, so both lists stay aligned:
                    // an Add at index 2 inserts a new wrapper at index 2, and a Move shifts
                    // OldIndex to Index; each change goes through the collection's scheduler.
                    switch (changed.Action)
                    {
                        case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                            // Every added or replaced entry gets a fresh wrapper with this view
                            // model as its parent.
                            IndividualItems.InsertOnScheduler(changed.Index, new IndividualItem(this, changed.Value));
                            break;
                        case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                            IndividualItems.RemoveAtOnScheduler(changed.Index);
                            break;
                        case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                            IndividualItems.SetOnScheduler(changed.Index, new IndividualItem(this, changed.Value));
                            break;
                        case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                            IndividualItems.MoveOnScheduler(changed.OldIndex, changed.Index);
                            break;
                        case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                            // A reset of the model list empties the whole mirror.
                            IndividualItems.ClearOnScheduler();
                            break;
                    }
                });
        }
        #endregion

        #region Command action implementation
        private async Task AddItem()
        {
            // When no further address may be registered, a dialog explains the limit and the
            // register page is not opened.
            if (!(await IndividualNotificationUtil.CanRegisterAddressAsync(_individualNotificationService)))
            {
                await IndividualNotificationUtil.ShowRegistrationLimitDialogAsync(_individualNotificationService, _pageDialogService);
                return;
            }

            // open screen
            NavigationService.NavigateAsync("DrarinixIndividualNotificationRegisterPage");
        }

        /// <summary>
        /// Runs from ItemTappedCommand; only the wrapped model entry is handed on.
        /// </summary>
        public void EditItem(IndividualItem item)
        {
            _model.TransitToSystemNotificationSetting(item.Model);
        }

        /// <summary>
        /// Called from each IndividualItem's DeleteItemCommand; the entry is deleted only when the
        /// user accepts, and any resulting removal in the model's list reaches IndividualItems
        /// through the constructor's subscription.
        /// </summary>
        public async void DeleteItem(IndividualItem item)
        {
            // Whether to delete removal
            if (!await _pageDialogService.DisplayAlertAsync(null, DrarinixResources.RemoveIndividualNotificationSettingAlerMessage, DrarinixResources.RemoveIndividualNotificationSettingAlerAcceptButton, AppResources.Cancel)) return;

            // Setting deletion
            _model.DeleteSetting(item.Model);
        }
        #endregion

        #region Implementation INavigationAware, IDisposable
        /// <summary>
        /// Display destoyer
        /// </summary>
        /// <param name="parameters">Screen Navigation Parameters</param>
        public void OnNavigatedFrom(NavigationParameters parameters)
        {
            // The null checks let this run even when the model or its list is absent.
            _model?.IndividualItems?.Clear();
        }

        /// <summary>
        /// Navigation to the display destination
        /// </summary>
        /// <param name="parameters">Screen Navigation Parameters</param>
        public void OnNavigatedTo(NavigationParameters parameters)
        {
            // If it is displayed again from a transition destination screen (parameters == null), it will not work
            if (parameters != null)
            {
                _model.Initialize();
            }
        }

        /// <summary>
        /// Call when DI container is released
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;
            _disposed = true;

            if (disposing)
            {
                // After the subscriptions are released, every remaining wrapper is disposed as
                // well.
                _disposable.Dispose();
                foreach (var item in IndividualItems)
                {
                    item.Dispose();
                }
            }
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~DrarinixIndividualNotificationSettingPageViewModel()
        {
            Dispose(false);
        }
        #endregion
    }
}

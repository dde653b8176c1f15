/*
 * Mirrors the model's notification-setting items into `DefaultItems` for the page to bind to,
 * wrapping each entry in a `DefaultItem`. The wrapper's edit command calls back into this view
 * model, which asks the model to open the system notification setting for that entry. Arriving on
 * the page with parameters initializes the model, and leaving clears the model's list; the change
 * events that clearing raises reach the same mirroring code. Disposing sets a flag that makes
 * later change events be ignored.
 */
using System;
using System.Collections.Specialized;
using System.Reactive.Disposables;
using BelriVo.Core.UI.Models;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace BelriVo.Core.UI.ViewModels
{
    public class DefaultNotificationSettingPageViewModel : CustomNavigationViewModelBase, INavigatedAware, IDisposable
    {
        private const string LOG_TAG = nameof(DefaultNotificationSettingPageViewModel);

        public ReactiveCollection<DefaultItem> DefaultItems { get; } = new ReactiveCollection<DefaultItem>();

        private bool _disposed { get; set; }
        private IDefaultNotificationSettingPageModel _model { get; }

        private readonly CompositeDisposable _disposable = new CompositeDisposable();

        public DefaultNotificationSettingPageViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IDefaultNotificationSettingPageModel model
            )
            :base(navigationService)
        {
            _model = model;
            // The bound collection is registered with `_disposable`, so it is disposed together
            // with this view model.
            DefaultItems.AddTo(_disposable);

            // Each change event from the model collection is replayed at the same index on
            // `DefaultItems` through the `*OnScheduler` methods, which dispatch the edit on the
            // collection's scheduler.
            _model.DefaultItems.ToCollectionChanged().Subscribe(changed =>
            {
                // Once disposed, events are dropped so the disposed `DefaultItems` is never
                // edited.
                if (_disposed)
                {
                    return;
                }

                switch (changed.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        // A new wrapper is built for each added value at the model's index: a
                        // model insert at index 2 becomes a `DefaultItem` inserted at index 2,
                        // keeping both lists aligned.
                        DefaultItems.InsertOnScheduler(changed.Index, new DefaultItem(this, changed.Value));
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        DefaultItems.RemoveAtOnScheduler(changed.Index);
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        DefaultItems.SetOnScheduler(changed.Index, new DefaultItem(this, changed.Value));
                        break;
                    case NotifyCollectionChangedAction.Move:
                        // `Move` uses `OldIndex` as the source and `Index` as the destination.
                        DefaultItems.MoveOnScheduler(changed.OldIndex, changed.Index);
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        // `Reset` carries no index, so the whole mirror is emptied.
                        DefaultItems.ClearOnScheduler();
                        break;
                }
            });
        }

        /// <summary>
        /// Invoked by each item's `EditItemCommand`; it passes the wrapped model entry on. It does
        /// nothing if `_model` is null.
        /// </summary>
        public virtual void EditItemAsync(DefaultItem item)
        {
            _model?.TransitToSystemNotificationSetting(item.Model);
        }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {
            // Leaving the page empties the model's list, and the resulting change events flow
            // through the subscription above.
            _model?.DefaultItems?.Clear();
        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            // The model is initialized only when parameters are supplied; a null argument leaves
            // it untouched.
            if (parameters != null)
            {
                _model.Initialize();
            }
        }

        #region " IDisposable Support "

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            // The flag is set before anything is released, so repeated calls return early and the
            // subscription callback stops editing `DefaultItems`.
            _disposed = true;
            if (disposing)
            {
                _disposable.Dispose();
            }
        }

        ~DefaultNotificationSettingPageViewModel()
        {
            // The finalizer path only sets the flag and leaves managed objects alone.
            Dispose(false);
        }
        #endregion

    }

    /// <summary>
    /// Wraps one `DefaultItemModel` for binding, exposing its `Id` and `Category` and an edit
    /// command that forwards to the owning view model.
    /// </summary>
    public class DefaultItem : IDisposable
    {
        internal DefaultNotificationSettingPageViewModel _parent;
        public DefaultItemModel Model { get; }

        public string Id => Model.Id;

        public string Category => Model.Category;

        public DelegateCommand EditItemCommand { get; }

        private bool _disposed { get; set; }

        public DefaultItem(DefaultNotificationSettingPageViewModel parent, DefaultItemModel model)
        {
            _parent = parent;
            Model = model;
            EditItemCommand = new DelegateCommand(EditItem);
        }

        internal void EditItem()
        {
            _parent.EditItemAsync(this);
        }

        #region " IDisposable Support "

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            // Disposal only marks the item as disposed; it releases nothing else.
            _disposed = true;
        }

        ~DefaultItem()
        {
            Dispose(false);
        }
        #endregion

    }
}

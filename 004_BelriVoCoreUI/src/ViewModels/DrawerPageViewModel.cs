/*
 * Drives the drawer page by mirroring the model's groups into `DrawerItems`, each wrapped by
 * `DrawerItemGroup.Create`. The constructor registers the model and the collection for disposal,
 * then calls `Initialize`. `Initialize` subscribes to the model's changes before starting the
 * model's initialization, so groups added during that initialization are mirrored.
 * `OnPresentedChanged` forwards the drawer's open state to the model. `PageChangeAsync` maps an
 * item's id to a page name and reports whether it navigated.
 */
using System;
using System.Collections.Specialized;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace BelriVo.Core.UI.ViewModels
{
    public class DrawerPageViewModel : BindableBase, IDisposable
    {
        private const string LogTag = "DrawerPageViewModel";

        private bool _disposed;

        protected IDrawerPageModel Model { get; }
        public ReactiveCollection<DrawerItemGroup> DrawerItems { get; } = new ReactiveCollection<DrawerItemGroup>();
        public ReactiveProperty<bool> IsTouchScrolling { get; } = new ReactiveProperty<bool>();
        private readonly CompositeDisposable _disposable = new CompositeDisposable();

        public DrawerPageViewModel(
            IDrawerPageModel model
            )
        {
            Model = model;

            // Both the model and the bound collection are released when `_disposable` is disposed.
            _disposable.Add(Model);
            _disposable.Add(DrawerItems);

            Initialize();
        }

        public void Initialize()
        {
            // Model change events are replayed at the same index on `DrawerItems` via the
            // scheduler-dispatching methods; `Add` and `Replace` build a fresh group, while `Move`
            // goes from `OldIndex` to `Index`.
            Model.DrawerItems.ToCollectionChanged().Subscribe(changed =>
            {
                // After disposal, change events are ignored so the disposed collection is not
                // touched.
                if (_disposed)
                {
                    return;
                }

                switch (changed.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        DrawerItems.InsertOnScheduler(changed.Index, DrawerItemGroup.Create(changed.Value));
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        DrawerItems.RemoveAtOnScheduler(changed.Index);
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        DrawerItems.SetOnScheduler(changed.Index, DrawerItemGroup.Create(changed.Value));
                        break;
                    case NotifyCollectionChangedAction.Move:
                        DrawerItems.MoveOnScheduler(changed.OldIndex, changed.Index);
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        DrawerItems.ClearOnScheduler();
                        break;
                }
            }).AddTo(_disposable);

            // The model's initialization is started only after the subscription exists, and its
            // result is not awaited here.
            Model.InitializeAsync();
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
            _disposed = true;

            if (disposing)
            {
                _disposable.Dispose();

                // After the composite is disposed, each group is emptied and then disposed on its
                // own.
                foreach (var item in DrawerItems)
                {
                    item.Clear();
                    item.Dispose();
                }
            }
        }

        ~DrawerPageViewModel()
        {
            // The finalizer path only sets the flag.
            Dispose(false);
        }

        #endregion

        public virtual void OnPresentedChanged(bool isPresented)
        {
            Model.OnPresentedChanged(isPresented);
        }

        /// <summary>
        /// Returns `true` once navigation to a known id has completed, and `false` for a null
        /// service, a null item or any other id. Because the method is `virtual`, a subclass can
        /// handle more ids.
        /// </summary>
        public virtual async Task<bool> PageChangeAsync(INavigationService navigationService, DrawerItem item)
        {
            if (navigationService != null && item != null)
            {
                var np = new NavigationParameters();

                switch (item.Id.Value)
                {
                    case "Setting":
                        await navigationService.NavigateAsync("MailSettingsPage");
                        return true;
                    case "Eula":
                        // Only the `"Eula"` case uses `np`: it opens `EulaPage` with the startup
                        // purpose set to `ReadOnly`.
                        np.SetStartupPurpose(StartupPurpose.ReadOnly);
                        await navigationService.NavigateAsync("EulaPage", np);
                        return true;
                    case "OpenSourceLicense":
                        await navigationService.NavigateAsync("OpenSourceLicensePage");
                        return true;
                    case "DebugSettings":
                        await navigationService.NavigateAsync("DebugMenuPage");
                        return true;
                }
            }
            return false;
        }
    }
}

/*
 * Shows open source license entries by mirroring the model's LicenseItems into its own collection,
 * wrapping each entry in a LicenseItem at the same index. The mirroring subscription is created in
 * the constructor and lives until disposal. The entries are loaded when navigation to the page
 * begins, by passing the model a file loader from the container. Disposal releases the model, the
 * subscription and every LicenseItem.
 */
using System;

using Prism.Navigation;

using Reactive.Bindings;
using Reactive.Bindings.Extensions;

using BelriVo.Core.UI.Models;
using BelriVo.Core.Dependency;
using BelriVo.Core.Common.Files;
using System.Reactive.Disposables;
using Unity;

namespace BelriVo.Core.UI.ViewModels
{
    public class OpenSourceLicensePageViewModel : CustomNavigationViewModelBase, IDisposable, INavigationAware
    {
        #region private constants

        private const string LogTag = nameof(OpenSourceLicensePageViewModel);

        #endregion

        #region privite properties

        /// <summary>
        /// Set only by the injecting constructor. The parameterless constructor leaves it null,
        /// which OnNavigatingTo cannot handle.
        /// </summary>
        private IOpenSourceLicensePageModel _model { get; }

        #endregion

        #region private members

        private CompositeDisposable _disposable = new CompositeDisposable();

        #endregion

        #region public properties
        public ReactiveCollection<LicenseItem> LicenseItems { get; } = new ReactiveCollection<LicenseItem>();

        private bool _disposed { get; set; }

        #endregion

        #region constructor

        /// <summary>
        /// Creates no model and no subscription, so LicenseItems stays empty.
        /// </summary>
        public OpenSourceLicensePageViewModel()
        {

        }

        public OpenSourceLicensePageViewModel(INavigationService navigationService, IOpenSourceLicensePageModel model)
            : base(navigationService)
        {
            _model = model;
            // The model is disposed together with this view model.
            _model.AddTo(_disposable);

            // Subscribing here, before Initialize runs in OnNavigatingTo, ensures that entries
            // added while loading are mirrored.
            _model.LicenseItems.ToCollectionChanged().Subscribe(changed =>
            {
                // Changes arriving after disposal are dropped so that no new LicenseItem is
                // created.
                if (_disposed)
                {
                    return;
                }
                switch (changed.Action)
                {
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                        LicenseItems.InsertOnScheduler(changed.Index, new LicenseItem(changed.Value));
                        break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                        LicenseItems.RemoveAtOnScheduler(changed.Index);
                        break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                        LicenseItems.SetOnScheduler(changed.Index, new LicenseItem(changed.Value));
                        break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                        LicenseItems.MoveOnScheduler(changed.OldIndex, changed.Index);
                        break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                        LicenseItems.ClearOnScheduler();
                        break;
                    default:
                        break;
                }
            }).AddTo(_disposable);
        }

        #endregion

        #region INavigationAware

        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
        }

        /// <summary>
        /// Runs on every navigation to the page, resolving a file loader from the container each
        /// time.
        /// </summary>
        public void OnNavigatingTo(NavigationParameters parameters)
        {
            _model.Initialize(DependencyManager.Instance.Container.Resolve<IFileLoader>());
        }

        #endregion

        #region IDisposable Support

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Repeat calls do nothing. The subscription, the model and each LicenseItem are released
        /// only on the Dispose() path, not from the finalizer.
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
                foreach (var item in LicenseItems)
                {
                    item.Dispose();
                }
            }
        }

        #endregion

        #region Finalizer

        ~OpenSourceLicensePageViewModel()
        {
            Dispose(false);
        }

        #endregion
    }
}

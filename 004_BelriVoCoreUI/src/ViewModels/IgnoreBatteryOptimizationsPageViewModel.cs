/*
 * Prompts the user about battery optimizations, then opens the system's
 * ignore-battery-optimizations screen and moves to the next launch page once that screen reports
 * back. The constructor starts `Initialize`, which is `async void`, so construction returns at the
 * first `await`. The service is resolved from the dependency container. Its first notification
 * disposes the subscription and asks the navigation handler to continue with
 * `LaunchAction.IgnoringBatteryOptimizations`. Disposal releases the subscription if that
 * notification never arrived.
 */
using System;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using BelriVo.Core.Common.Settings;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.Resources;
using Prism.Navigation;
using Prism.Services;
using Unity;

namespace BelriVo.Core.UI.ViewModels
{
    public class IgnoreBatteryOptimizationsPageViewModel : CustomNavigationViewModelBase, IDisposable
    {

        private readonly IPageDialogService _pageDialogService;
        private readonly INavigationHandler _navigationHandler;

        protected readonly CompositeDisposable _disposable = new CompositeDisposable();

        private IDisposable _subscription;
        private bool _disposed;

        public IgnoreBatteryOptimizationsPageViewModel(
            INavigationService navigationService,
            INavigationHandler navigationHandler,
            IPageDialogService pageDialogService) : base(navigationService)
        {
            _pageDialogService = pageDialogService;
            _navigationHandler = navigationHandler;

            Initialize();
        }

        internal async void Initialize()
        {
            // The short delay lets the constructor return before the alert is shown.
            await Task.Delay(50);
            // The alert has an empty title and only an OK button. It is awaited, so the system
            // screen opens only after the user dismisses it.
            await _pageDialogService.DisplayAlertAsync(
                    "",
                    AppResources.IgnoringBatteryOptimizationsPromptMessage,
                    null,
                    AppResources.OK);

            var ibo = DependencyManager.Instance.Container.Resolve<IIgnoringBatteryOptimizations>();

            // The subscription is made before the screen is shown so the notification cannot be
            // missed. The callback disposes it so that only the first notification triggers
            // navigation.
            _subscription = ibo.Subscribe(_ =>
            {
                _subscription?.Dispose();
                _subscription = null;
                _navigationHandler.GotoNextPageAsync(LaunchAction.IgnoringBatteryOptimizations, NavigationService);
            });

            ibo.ShowIgnoringBatteryOptimizations();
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
                // This releases the subscription when the page is disposed before the system
                // screen reported back.
                _subscription?.Dispose();
                _subscription = null;
                _disposable.Dispose();
            }
        }

        ~IgnoreBatteryOptimizationsPageViewModel()
        {
            // The finalizer path only sets the flag.
            Dispose(false);
        }
        #endregion

    }
}

/*
 * Drives a one-shot account restoration screen. Shortly after construction it asks the user to
 * confirm, then runs the model's restore and shows any message the model returns. After that it
 * either closes the application or hands control to the navigation handler for the next launch
 * step. IsLoading is true only while the model call runs.
 */
using System.Reactive.Disposables;
using System.Threading.Tasks;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Utility;
using DRARINIX.Models;
using DRARINIX.Resources;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using Unity;

namespace DRARINIX.ViewModels
{
    public class DrarinixAccountRestorationPageViewModel : IDisposable
    {
        private readonly IDrarinixAccountRestorationPageModel _model;
        private readonly INavigationService _navigationService;
        private readonly INavigationHandler _navigationHandler;
        private readonly IPageDialogService _pageDialogService;

        public ReactiveProperty<bool> IsLoading { get; } = new ReactiveProperty<bool>();

        bool _disposed = false;
        protected CompositeDisposable _disposable = new CompositeDisposable();

        public DrarinixAccountRestorationPageViewModel(
            INavigationService navigationService,
            INavigationHandler navigationHandler,
            IPageDialogService pageDialogService,
            IDrarinixAccountRestorationPageModel model)
        {
            _model = model;
            _navigationService = navigationService;
            _navigationHandler = navigationHandler;
            _pageDialogService = pageDialogService;
            Initialize();
        }

        /// <summary>
        /// Runs from the constructor as async void, so the constructor returns at the first await
        /// and exceptions raised here reach no caller. The 50 ms delay pushes the first alert past
        /// construction.
        /// </summary>
        internal async void Initialize()
        {
            await Task.Delay(50);
            await RestoreAccounts();
        }

        public async Task RestoreAccounts()
        {
            // Cancelling the confirmation closes the application instead of going back, so this
            // page offers no way forward without running the restore.
            if(!await _pageDialogService.DisplayAlertAsync("", DrarinixResources.AccountRestorationStart, AppResources.OK, AppResources.Cancel))
            {
                DependencyManager.Instance.Container.Resolve<IApplicationCloser>().CloseApplication(true);
                return;
            }
            IsLoading.Value = true;
            (var success, var message) = await _model.RestoreAccountsAsync();
            IsLoading.Value = false;
            // The message is shown on success and on failure alike. A null or empty message shows
            // no alert.
            if (!string.IsNullOrEmpty(message))
            {
                await _pageDialogService.DisplayAlertAsync("", message, null, AppResources.OK);
            }

            // On failure the application closes only after the user has dismissed the message.
            // Only success navigates onward, tagged with LaunchAction.DrarinixAccountRestoration.
            if (!success)
            {
                DependencyManager.Instance.Container.Resolve<IApplicationCloser>().CloseApplication(true);
                return;
            }
            await _navigationHandler.GotoNextPageAsync(LaunchAction.DrarinixAccountRestoration, _navigationService);
        }

        #region Dispose

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// _disposed turns repeat calls into no-ops. The finalizer path passes false and leaves
        /// _disposable alone, because the managed objects it holds may already have been finalized.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            _disposed = true;
            if (disposing)
            {
                _disposable.Dispose();
            }
        }

        ~DrarinixAccountRestorationPageViewModel()
        {
            Dispose(false);
        }

        #endregion
    }

}

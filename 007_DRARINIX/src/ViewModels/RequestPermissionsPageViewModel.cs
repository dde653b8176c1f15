/*
 * Drives a page that asks for app permissions by handing the work to an injected page model and
 * reacting to the outcome events it raises. On first arrival the model is started with the
 * platform permission plugin and a callback that shows a confirmation alert; on app resume it is
 * told to resume its state. Acceptance moves on to telephone number input, denial closes the app
 * including its main window, and cancellation closes it without. Dispose unhooks the three
 * handlers before disposing the model.
 */
using BelriVo.Core.Dependency;
using BelriVo.Core.UI;
using BelriVo.Core.UI.Utility;
using DRARINIX.Models;
using Plugin.Permissions;
using Prism.AppModel;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Threading.Tasks;
using Unity;


namespace DRARINIX.ViewModels
{
    public class RequestPermissionsPageViewModel :
        IApplicationLifecycleAware,
        INavigationAware,
        IDisposable
    {
        #region Private fields
        private IPageDialogService _dialogService;
        private INavigationService _navigationService;
        private INavigationHandler _navigationHandler;
        private IRequestPermissionsPageModel _model;

        #endregion

        #region Contructor methods
        public RequestPermissionsPageViewModel(IPageDialogService dialogService, INavigationService navigationService, INavigationHandler navigationHandler, IRequestPermissionsPageModel model)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;
            _navigationHandler = navigationHandler;
            _model = model;

            _model.Accepted += OnAccepted;
            _model.Denied += OnDenied;
            _model.Canceled += OnCanceled;
        }
        #endregion

        #region INavigationAware interface methods
        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        public async void OnNavigatedTo(NavigationParameters parameters)
        {
            // Only a fresh navigation starts the flow, so coming back to this page from another
            // one does not ask again.
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                await System.Threading.Tasks.Task.Delay(TimeSpan.FromMilliseconds(200));

                _model.Initialize(CrossPermissions.Current, ShowRequestPermissionConfirmation);
            }
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {
        }
        #endregion

        #region IApplicationLifecycleAware interface methods
        public void OnResume()
        {
            _model.ResumeState();
        }

        public void OnSleep()
        {
        }
        #endregion

        #region Callback methods
        private async Task<bool> ShowRequestPermissionConfirmation(string title, string message, string accept, string cancel)
        {
            // Returns true for the accept button and false for cancel; the model receives this
            // through the callback passed in OnNavigatedTo.
            return await _dialogService.DisplayAlertAsync(title, message, accept, cancel);
        }
        private void OnAccepted()
        {
            // The navigation task is discarded, so this handler returns at once and failures of
            // the navigation are not observed here.
            _ = _navigationHandler.GotoNextPageAsync(LaunchAction.TELNumberInput, _navigationService);
        }
        private void OnDenied()
        {
            DependencyManager.Instance.Container.Resolve<IApplicationCloser>().CloseApplication(closeMainWindow: true);
        }
        private void OnCanceled()
        {
            DependencyManager.Instance.Container.Resolve<IApplicationCloser>().CloseApplication(closeMainWindow: false);
        }
        #endregion

        #region IDisposable interface methods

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

            // Handlers are removed before the model is disposed so the model's events no longer
            // reference this view model; the finalizer path skips all of this.
            if (disposing && _model != null)
            {
                _model.Accepted -= OnAccepted;
                _model.Denied -= OnDenied;
                _model.Canceled -= OnCanceled;
                _model.Dispose();
            }
        }

        ~RequestPermissionsPageViewModel()
        {
            Dispose(false);
        }
        #endregion

        private bool _disposed { get; set; } = false;
    }
}

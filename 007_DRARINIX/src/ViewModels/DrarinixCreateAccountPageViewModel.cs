/*
 * Connects an embedded web page in an account-setting flow to a page model. Web view events arrive
 * through the commands and are forwarded to the model. The model reports results back through the
 * callback methods, which navigate or show dialogs. The model's reactive state is exposed for
 * binding and tied to this object's disposables. A fresh navigation to the page initializes the
 * model, while any other arrival hands the model a URL read from the navigation parameters.
 */
using System;
using System.Threading.Tasks;
using BelriVo.Core.Utility;
using DRARINIX.CustomViews;
using DRARINIX.Extensions;
using DRARINIX.Models;
using DRARINIX.Resources;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Xamarin.Forms;

namespace DRARINIX.ViewModels
{
    public class DrarinixCreateAccountPageViewModel: INavigatedAware, IDisposable, IAccountSettingModelCallback
    {
        private INavigationService _navigationService;
        private IPageDialogService _dialogService;
        private IDrarinixCreateAccountPageModel _model;

        /// <summary>
        /// Each getter returns the model's property and registers it with _disposables, so it is
        /// disposed together with this view model.
        /// </summary>
        public ReactiveProperty<WebViewSource> WebSource {
            get {
                return _model.WebSource
                    .AddTo(_disposables);
            }
        }
        public ReactiveProperty<string> UserAgent {
            get {
                return _model.UserAgent
                    .AddTo(_disposables);
            }
        }
        public ReactiveProperty<bool> IsLoading {
            get {
                return _model.IsLoading
                    .AddTo(_disposables);
            }
        }

        public ReactiveProperty<string> CombiMailAddress {
            get {
                return _model.CombiMailAddress
                    .AddTo(_disposables);
            }
        }

        public ReactiveProperty<bool> IsAddressConfirmationVisible {
            get {
                return _model.IsAddressConfirmationVisible
                    .AddTo(_disposables);
            }
        }

        public ReactiveProperty<bool> IsErrorConfirmationVisible {
            get {
                return _model.IsErrorConfirmationVisible
                    .AddTo(_disposables);
            }
        }

        public Command<string> LoadStartedCommand {get;}
        public Command<WebPageData> LoadFinishedCommand {get;}
        public Command<IHttpAuthHandler> HandleHttpAuthCommand {get;}
        public Command<WebNavigatingEventArgs> HandleNavigatingCommand {get;}
        public Command ContinueSettingCommand {get;}
        public Command SwitchLineCommand {get;}
        public Command LoginWithOtherIdCommand {get;}

        /// <summary>
        /// Holds the model properties handed out by the getters above; Dispose releases it after
        /// the model itself.
        /// </summary>
        private System.Reactive.Disposables.CompositeDisposable _disposables = new System.Reactive.Disposables.CompositeDisposable();

        public DrarinixCreateAccountPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IDrarinixCreateAccountPageModel model)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _model = model;
            // Makes this object the model's callback target, so the model's finish, cancel, error,
            // alert and navigation requests come back through the interface methods below.
            _model.Callback = this;

            LoadStartedCommand = new Command<string>(OnLoadStarted);
            LoadFinishedCommand = new Command<WebPageData>(OnLoadFinished);
            HandleHttpAuthCommand = new Command<IHttpAuthHandler>(HandleHttpAuth);
            HandleNavigatingCommand = new Command<WebNavigatingEventArgs>(HandleNavigating);
            // The three selection buttons each pass one CombinedSettingAction value to the same
            // model method.
            ContinueSettingCommand = new Command(() => this._model.ExecuteSelectableAction(CombinedSettingAction.Continue));
            SwitchLineCommand = new Command(() => this._model.ExecuteSelectableAction(CombinedSettingAction.SwitchLine));
            LoginWithOtherIdCommand = new Command(() => this._model.ExecuteSelectableAction(CombinedSettingAction.LoginWithOtherId));
        }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            // A new navigation starts the flow from scratch; any other mode, such as returning by
            // back navigation, resumes it with the URL taken from the parameters.
            if (parameters.GetNavigationMode() == NavigationMode.New) {
                _model.Initialize();
            } else {
                var url = parameters.GetUrl();
                _model.ExecuteUrl(url);
            }
        }

        /// <summary>
        /// The URL argument is ignored; the model is only told that loading began.
        /// </summary>
        private void OnLoadStarted(string url)
        {
            _model.OnLoadStarted();
        }

        /// <summary>
        /// Only the loaded page's content is handed to the model.
        /// </summary>
        private void OnLoadFinished(WebPageData pageData)
        {
            _model.OnLoadFinished(pageData.Content);
        }

        private void HandleHttpAuth(IHttpAuthHandler handler)
        {
            _model.HandleHttpAuth(handler);
        }

        /// <summary>
        /// The model decides, for each URL, whether it should leave the web view; if so, the URI is
        /// opened on the device and the web view's own navigation is cancelled.
        /// </summary>
        private void HandleNavigating(WebNavigatingEventArgs args)
        {
            try {
                // A null URL becomes an empty string, which the Uri constructor rejects with a
                // UriFormatException, a FormatException subclass, so the catch below leaves that
                // navigation to proceed normally.
                var url = new Uri(args.Url ?? "");
                if (_model.ShouldOpenExternalApp(url)) {
                    var device = new DeviceWrapper();
                    device.OpenUri(url);
                    args.Cancel = true;
                }
            }
            catch(FormatException) {
            }
        }

        /// <summary>
        /// Success and cancellation both just pop this page; accountInfo is not used here.
        /// </summary>
        public void OnFinished(AccountSettingInfo accountInfo)
        {
            _navigationService.GoBackAsync();
        }

        public void OnCanceled()
        {
            _navigationService.GoBackAsync();
        }

        /// <summary>
        /// The error message is shown first, and the page is popped only after the user closes the
        /// alert.
        /// </summary>
        public async void OnError(AccountSettingErrorInfo errorInfo)
        {
            await _dialogService.DisplayAlertAsync("", errorInfo.Message, DrarinixResources.ProvErrorClose);
            await _navigationService.GoBackAsync();
        }

        /// <summary>
        /// With a cancel label, the user's choice is returned; without one, a single-button alert
        /// is shown and true is returned once it is dismissed, so callers can treat both forms
        /// alike.
        /// </summary>
        public async Task<bool> DisplayAlertAsync(string title, string message, string accept, string cancel = null)
        {
            if (cancel != null) {
                return await _dialogService.DisplayAlertAsync(title, message, accept, cancel);
            } else {
                await _dialogService.DisplayAlertAsync(title, message, accept);
                return true;
            }
        }

        /// <summary>
        /// Sends the base URL and the page content to SimpleWebAuthPage as parameters; the
        /// navigation is started without being awaited.
        /// </summary>
        public void OnWebAuthRequested(string baseUrl, string content)
        {
            var parameter = new NavigationParameters()
                .SetBaseUrl(baseUrl)
                .SetData(content);
            _navigationService.NavigateAsync("SimpleWebAuthPage", parameter);
        }

        public async Task NavigateAsync(string navigationParameter)
        {
            await _navigationService.NavigateAsync(navigationParameter);
        }

        /// <summary>
        /// The model is disposed before the properties it handed out.
        /// </summary>
        public void Dispose()
        {
            _model.Dispose();
            _disposables.Dispose();
        }
    }
}

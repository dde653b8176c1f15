/*
 * Backs a page that hosts a web view for an address portability setting flow. Web view callbacks
 * arrive as commands and are passed unchanged to the model, which exposes the page source, user
 * agent and busy flag the view binds to. The model reports outcomes through its Subject, and each
 * event is handled on the UI synchronization context: the message is shown, then the page either
 * navigates to the main page or closes the application. The model is initialized only on a fresh
 * forward navigation. Disposing this view model disposes the model and the subscription together.
 */
using BelriVo.Core.UI.ViewModels;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using BelriVo.Core.UI.Resources;
using System;
using System.Threading.Tasks;
using BelriVo.Core.UI.Utility;
using BelriVo.Core.Dependency;
using System.ComponentModel;
using DRARINIX.CustomViews;
using DRARINIX.Models;
using DRARINIX.Resources;
using DRARINIX.Extensions;
using Unity;

namespace DRARINIX.ViewModels
{
    public class DrarinixAddressPortabilitySettingPageViewModel : CustomNavigationViewModelBase, INavigationAware, System.IDisposable
    {
        private const string LogTag = "DrarinixAddressPortabilitySettingPageViewModel";
        private readonly IDrarinixAddressPortabilitySettingPageModel _model;
        private readonly IPageDialogService _dialogService;

        /// <summary>
        /// These are the model's own property instances, so bindings see the model's state
        /// directly. Every read of a getter also registers the instance with _disposable, which
        /// ties its disposal to this view model.
        /// </summary>
        public ReactiveProperty<WebViewSource> WebSource { get { return _model.WebSource.AddTo(_disposable); } }
        public ReactiveProperty<string> UserAgent { get { return _model.UserAgent.AddTo(_disposable); } }
        public ReactiveProperty<bool> IsLoading { get { return _model.IsScraping.AddTo(_disposable); } }

        public Command<DownloadData> DownloadCommand { get; }
        public Command<string> LoadStartedCommand { get; }
        public Command<WebPageData> LoadFinishedCommand { get; }
        public Command<IHttpAuthHandler> HandleHttpAuthCommand { get; }

        bool _disposed = false;
        /// <summary>
        /// The scheduler is captured from the synchronization context of the thread that constructs
        /// the view model, and FromCurrentSynchronizationContext throws if that thread has none.
        /// Work started through this factory runs on that context, so handlers can show dialogs and
        /// navigate.
        /// </summary>
        private readonly TaskFactory _taskFactory = new TaskFactory(TaskScheduler.FromCurrentSynchronizationContext());
        private readonly CompositeDisposable _disposable = new CompositeDisposable();

        public DrarinixAddressPortabilitySettingPageViewModel(
            INavigationService navigationService,
            IPageDialogService dialogService,
            IDrarinixAddressPortabilitySettingPageModel model) : base(navigationService)
        {
            _model = model;
            _dialogService = dialogService;
            _model.AddTo(_disposable);

            DownloadCommand = new Command<DownloadData>(OnDownloadStart);
            LoadStartedCommand = new Command<string>(OnLoadStarted);
            LoadFinishedCommand = new Command<WebPageData>(OnLoadFinished);
            HandleHttpAuthCommand = new Command<IHttpAuthHandler>(HandleHttpAuth);

            // Each model event is handed to the UI-context task factory without waiting for the
            // handler. Events arriving close together can therefore have handlers running
            // interleaved across their awaits.
            _model.Subject
                .Subscribe(x =>
                {
                    _taskFactory.StartNew(async () =>
                    {
                        await HandleDrarinixAddressPortabilitySettingEventAsync(x);
                    });
                })
                .AddTo(_disposable);
        }

        /// <summary>
        /// Success waits for the user to close the alert, then navigates with an absolute URI,
        /// which replaces the navigation stack with root page, navigation page and main page. Fail
        /// shows the message and then closes the application. Any other event type throws.
        /// </summary>
        internal async Task HandleDrarinixAddressPortabilitySettingEventAsync(AddressPortabilitySettingEvent e)
        {
            switch (e.Type)
            {
                case AddressPortabilitySettingEvent.EventType.Success:
                    await _dialogService.DisplayAlertAsync("", e.Message, DrarinixResources.ProvErrorClose);
                    await NavigationService.NavigateAsync("/RootPage/NavigationPage/MainPage");
                    break;
                case AddressPortabilitySettingEvent.EventType.Fail:
                    await _dialogService.DisplayAlertAsync("", e.Message, AppResources.OK);
                    DependencyManager.Instance.Container.Resolve<IApplicationCloser>().CloseApplication(true);
                    break;
                default:
                    throw new InvalidEnumArgumentException();
            }
        }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            // Only a New navigation initializes the model, so coming back to this page does not
            // restart the flow. The flag read by IsReProv is passed through as is.
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                _model.Initialize(parameters.IsReProv());
            }
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {

        }

        #region Command

        /// <summary>
        /// These handlers forward the web view's download, load-start, load-finish and HTTP
        /// authentication callbacks to the model without filtering. All decisions about them are
        /// made there.
        /// </summary>
        private void OnDownloadStart(DownloadData data)
        {
            _model.OnDownloadStart(data);
        }

        private void OnLoadStarted(string url)
        {
            _model.OnLoadStarted(url);
        }

        private void OnLoadFinished(WebPageData pageData)
        {
            _model.OnLoadFinished(pageData);
        }

        private void HandleHttpAuth(IHttpAuthHandler handler)
        {
            _model.HandleHttpAuth(handler);
        }

        #endregion

        #region Dispose

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposing releases the event subscription, the model and the model properties collected
        /// by the getters. After that, model events no longer reach
        /// HandleDrarinixAddressPortabilitySettingEventAsync.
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

        ~DrarinixAddressPortabilitySettingPageViewModel()
        {
            Dispose(false);
        }

        #endregion
    }
}

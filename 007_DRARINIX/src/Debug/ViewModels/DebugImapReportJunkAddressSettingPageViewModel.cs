/*
 * View model for a debug page that reads an address from the injected model and exposes it as an
 * editable ReactiveProperty. It offers two commands: one saves the edited text, the other restores
 * the model's default. Each command awaits the model call and then shows "Complete!". The address
 * is read once, during construction, so the page opens with the stored value.
 */
using System;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using DRARINIX.Debug.Models;
using BelriVo.Core;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Xamarin.Forms.Internals;

namespace DRARINIX.Debug.ViewModels
{
    
    public class DebugImapReportJunkAddressSettingPageViewModel : INavigationAware, INavigatedAware, INavigatingAware
    {
        
        private IDebugImapReportJunkAddressSettingPageModel _model;

      
        #region [ -- details -- ]

      
        private INavigationService _navigationService;

      
        private IPageDialogService _pageDialogService;

      
        private CompositeDisposable _disposable { get; } = new CompositeDisposable();

      
        public ReactiveProperty<string> ReportJunkAddress { get; } = new ReactiveProperty<string>();

      
        public DelegateCommand UpdateAddressCommand { get; set; }

      
        public DelegateCommand SetDefaultAddressCommand { get; set; }

      
        #endregion

      
        #region [ -- constuctor -- ]

      
        /// <summary>
        /// Parameterless constructor kept for the Xamarin linker; an instance built this way has
        /// null commands, services and model.
        /// </summary>
        [Preserve(Conditional = true)]
        public DebugImapReportJunkAddressSettingPageViewModel()
        {

        }

      
        public DebugImapReportJunkAddressSettingPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IDebugImapReportJunkAddressSettingPageModel model)
        {
            UpdateAddressCommand = new DelegateCommand(async () => await UpdateAddress());
            SetDefaultAddressCommand = new DelegateCommand(async () => await SetDefaultAddress());

            _navigationService = navigationService;
            _pageDialogService = pageDialogService;

            _model = model;

            // Runs the load on a thread pool thread and blocks until it completes, so
            // ReportJunkAddress is filled before the constructor returns; a failing load surfaces
            // here as an AggregateException from Wait.
            var task = Task.Run(async () => { ReportJunkAddress.Value = await _model.GetReportJunkAddress(); });
            task.Wait();
        }

      
        #endregion

      
        #region [ == INavigation関連 == ]

      
        public void OnNavigatedFrom(NavigationParameters parameters)
        {
            // The CompositeDisposable is read-only and never recreated, so anything added after
            // leaving the page is disposed at once.
            _disposable.Dispose();
        }

      
        public void OnNavigatedTo(NavigationParameters parameters)
        {
           
        }

      
        public void OnNavigatingTo(NavigationParameters parameters)
        {
            
        }

        internal async Task UpdateAddress()
        {
            // Sends the text unchanged; the message appears only if the model call returns without
            // throwing.
            await _model.UpdateAddress(ReportJunkAddress.Value);
            QLMessage.Show("Complete!");
        }

        internal async Task SetDefaultAddress()
        {
            await _model.SetDefaultAddress();
            QLMessage.Show("Complete!");
        }

        #endregion
    }
}

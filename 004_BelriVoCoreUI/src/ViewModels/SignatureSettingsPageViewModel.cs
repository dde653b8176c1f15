/*
 * Builds the bindable list for the signature settings page. The injected page model is
 * initialized, and its setting groups are mirrored as group view models in a read-only collection
 * that follows changes in the model's collection. Items run through a command that takes the
 * tapped item's view model. Disposing removes the mirroring subscription, and the navigation
 * callbacks do nothing.
 */
using System;
using System.Reactive.Disposables;
using BelriVo.Core.UI.Models;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Xamarin.Forms;

namespace BelriVo.Core.UI.ViewModels
{
    public class SignatureSettingsPageViewModel : SettingsViewModelBase, INavigationAware, IDisposable
    {
        private const string LogTag = "SignatureSettingPageViewModel";

        private ISignatureSettingsPageModel _model { get; }
        private IPageDialogService _dialogService { get; }

        public ReadOnlyReactiveCollection<SettingGroupViewModel> SettingGroups { get; }

        public Command<SettingItemViewModel> ExecuteItemCommand { get; }

        private bool _disposed { get; set; }

        private CompositeDisposable _disposable = new CompositeDisposable();

        public SignatureSettingsPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, ISignatureSettingsPageModel model)
            : base(navigationService, pageDialogService)
        {
            _model = model;
            _dialogService = pageDialogService;

            // This runs before SettingGroups is read below, so the mirrored collection is built
            // from the model's state after initialization.
            _model.Initialize();

            // Each group model gets one new SettingGroupViewModel when it enters the source
            // collection.
            SettingGroups = _model.SettingGroups
              .ToReadOnlyReactiveCollection(m => new SettingGroupViewModel(m) )
              .AddTo(_disposable);

            ExecuteItemCommand = new Command<SettingItemViewModel>(ExecuteItem);
        }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {
        }

        public void Dispose()
        { 
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;
            _disposed = true;

            if (disposing)
            {
                // Only the collection subscription is released here, and _model itself is not
                // disposed.
                _disposable.Dispose();
            }
        }


    }
}

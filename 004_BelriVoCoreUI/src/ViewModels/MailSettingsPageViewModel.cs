/*
 * Shows mail settings as groups by projecting the model's SettingGroups into a read-only reactive
 * collection of SettingGroupViewModel wrappers that follows the model's collection. The model and
 * that projection are both registered in one CompositeDisposable. Each navigation to the page asks
 * the model to refresh its groups. Disposal releases the composite and then each group view model.
 */
using System;
using System.Diagnostics;
using System.Reactive.Disposables;

using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.ViewModels;
using BelriVo.Core.UI.Models.Setting;


using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using BelriVo.Core.UI.Services;

namespace BelriVo.Core.UI.ViewModels
{
    public class MailSettingsPageViewModel : SettingsViewModelBase, INavigatedAware, IDisposable
    {
        private const string LOG_TAG = "MailSettingPageViewModel";
        IMailSettingsPageModel _model { get; }
        /// <summary>
        /// Holds the model and the projected collection, so one Dispose releases both.
        /// </summary>
        private CompositeDisposable _diposable { get; } = new CompositeDisposable();
        public ReadOnlyReactiveCollection<SettingGroupViewModel> SettingGroups { get; }
        public Command<SettingItemViewModel> ExecuteItemCommand { get; }
        private bool _disposed { get; set; } = false;

        [Preserve(Conditional = true)]
        public MailSettingsPageViewModel()
        {
            // The parameterless path uses a mock model, skips Initialize and leaves
            // ExecuteItemCommand null.
            _model = new MockSettingPageModel();
            _diposable.Add(_model);
            SettingGroups = _model.SettingGroups
                .ToReadOnlyReactiveCollection(m =>
                    new SettingGroupViewModel(m))
                .AddTo(_diposable);
        }

        public MailSettingsPageViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IMailSettingsPageModel model
            ) : base(navigationService, pageDialogService)
        {
            _model = model;
            _diposable.Add(_model);
            // Initialize runs before the projection is built, so the groups it sets up are wrapped
            // at construction.
            _model.Initialize();

            SettingGroups = _model.SettingGroups
                .ToReadOnlyReactiveCollection(m =>
                    new SettingGroupViewModel(m))
                .AddTo(_diposable);

            ExecuteItemCommand = new Command<SettingItemViewModel>((item)=>
                ExecuteItem(item));
        }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            // Runs on every arrival at the page, so the groups are reloaded each time it is shown.
            _model.RefreshSettingGroup();
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {
        }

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
                _diposable.Dispose();

                // Each group view model is disposed individually after the composite has been
                // released.
                foreach (var item in SettingGroups)
                {
                    item.Dispose();
                }
            }

        }

        /// <summary>
        /// The finalizer path skips all managed cleanup because disposing is false.
        /// </summary>
        ~MailSettingsPageViewModel()
        {
            Dispose(false);
        }

    }
}

/*
 * Edits the debug update-info settings on a page. The four bound values are properties owned by
 * the model. On each arrival the model loads from a new CommonDataStore and the navigation
 * parameters, and on each departure it saves. The constructor only stores its dependencies through
 * Initialize.
 */
using System;
using System.Reactive.Disposables;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using BelriVo.Core.UI.Debug.Models;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.UI.Debug.ViewModels
{
    public class DebugUpdateInfoSettingsPageViewModel : INavigatedAware, IDisposable
    {
        private INavigationService NavigationService;
        private IPageDialogService PageDialogService;
        private IDebugUpdateInfoSettingsPageModel Model;

        /// <summary>
        /// Each read adds the model's property to Disposable, so Dispose releases it together with
        /// this view model; the getter needs Model to be set first.
        /// </summary>
        public ReactiveProperty<bool> IsEnabled => Model.IsEnabled.AddTo(Disposable);

        public ReactiveProperty<string> BaseURL => Model.BaseURL.AddTo(Disposable);

        public ReactiveProperty<string> HashCodeOfDeviceName => Model.HashCodeOfDeviceName.AddTo(Disposable);

        public ReactiveProperty<string> VersionCodeOfApp => Model.VersionCodeOfApp.AddTo(Disposable);

        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        public DebugUpdateInfoSettingsPageViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IDebugUpdateInfoSettingsPageModel model)
        {
            Initialize(navigationService, pageDialogService, model);
        }

        internal void Initialize(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IDebugUpdateInfoSettingsPageModel model)
        {
            this.NavigationService = navigationService;
            this.PageDialogService = pageDialogService;
            this.Model = model;
        }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {
            // Unlike OnNavigatedTo, this tolerates a null Model, so leaving the page then saves
            // nothing instead of throwing.
            Model?.SaveData();
        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            Model.Initialize(new CommonDataStore(), parameters);
        }

        public void Dispose()
        {
            this.Disposable.Dispose();
        }
    }
}

/*
 * Lets a tester send a made-up exception to the analytics service from a debug page, with a bound
 * switch choosing whether it is reported as fatal. The constructor resolves the service from the
 * global dependency container. The command reads the switch only when it runs. The navigation and
 * dispose members do nothing.
 */
using System;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Unity;
using Unity.Resolution;
using BelriVo.Core.Common.AnalyticsService.Interfaces;
using BelriVo.Core.Dependency;

namespace BelriVo.Core.UI.Debug.ViewModels
{
    public class DebugAnalyticsPageViewModel : INavigationAware,
        IDisposable
    {
        public DelegateCommand ExceptionCommand { get; }

        internal INavigationService NavigationService { get; }

        internal IPageDialogService DialogService { get; }

        internal IAnalyticsService AnalyticsService { get; }

        public ReactiveProperty<bool> IsFatalException { get; } = new ReactiveProperty<bool>(false);

        public DebugAnalyticsPageViewModel(INavigationService navigationService,
            IPageDialogService dialogService)
        {
            this.NavigationService = navigationService;
            this.DialogService = dialogService;
            // Resolved here rather than injected, so IAnalyticsService must already be registered
            // in the container when this view model is built.
            this.AnalyticsService = DependencyManager.Instance.Container.Resolve<IAnalyticsService>();

            this.ExceptionCommand = new DelegateCommand(this.SendTestException);
        }

        private void SendTestException()
        {
            // The exception is created but never thrown, so it has no stack trace; the service
            // receives only its type and message.
            Exception ex = new Exception("Test Exception");
            this.AnalyticsService.SendException(ex, this.IsFatalException.Value);

            QLMessage.Show("Exception sent.");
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
        }
    }
}

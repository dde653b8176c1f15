/*
 * Keeps the navigation parameters from the last navigating-to event and acts through the model
 * accessors stored in them. On arrival it copies the title, starts a folder sync and cancels a
 * sent-error notification. It also forwards group-mode and list-mode changes to the page models.
 * On leaving, it resolves ISyncBehavior from the shared container and calls
 * MakeNewMessageOperationToNonUserOperation. OnNavigatingTo must run before UpdateIsMailGroupMode
 * or UpdateIsMailListMode, or those two methods do nothing.
 */
using BelriVo.Core.Behavior;
using BelriVo.Core.Dependency;
using Prism.Events;
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

using BelriVo.Core.UI.Extensions;
using BelriVo.Core.Utility;
using BelriVo.Core.Logging;
using Unity;

namespace BelriVo.Core.UI.ViewModels
{
    public class MailListTabbedPageViewModel : CustomNavigationViewModelBase, INavigationAware
    {
        private const string LOG_TAG = nameof(MailListTabbedPageViewModel);
        /// <summary>
        /// Set only in OnNavigatingTo and read by the Update methods; it stays null until then, or
        /// stays null if the navigation passed no parameters.
        /// </summary>
        private NavigationParameters _parameters;

        public ReactiveProperty<string> Title { get; } = new ReactiveProperty<string>();

        public MailListTabbedPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
        }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {
            // Runs on every navigation away, whatever parameters arrive, including null.
            DependencyManager.Instance.Container.Resolve<ISyncBehavior>().MakeNewMessageOperationToNonUserOperation();
        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            if (parameters != null)
            {
                // Title is set here and again in OnNavigatingTo; when no tabbed-page accessor is
                // stored, the null-conditional makes Title null.
                Title.Value = parameters.GetMailListTabbedPageModelAccessor()?.Title.Value;
                parameters.GetMailListTabbedPageModelAccessor()?.CancelSentErrorNotification();
            }
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {
            // With null parameters, both setters receive null rather than false.
            SetIsNavigateFromNotification(parameters?.GetIsNavigateFromNotification());
            SetIsOpenByNotification(parameters?.GetIsOpenByNotification());
            _parameters = parameters;

            if (parameters != null)
            {
                Title.Value = parameters.GetMailListTabbedPageModelAccessor()?.Title.Value;
                parameters.GetMailListTabbedPageModelAccessor()?.SyncFolderAppeared();
            }
        }

        public void UpdateIsMailGroupMode(bool isMailGroupMode)
        {
            if (_parameters != null)
            {
                _parameters.GetMailGroupPageModelAccessor()?.UpdateIsMailGroupModeAsync(isMailGroupMode);
            }
        }

        /// <summary>
        /// Reads the parameters passed in, not the stored _parameters.
        /// </summary>
        public bool IsMailGroupMode(NavigationParameters parameters)
        {
            var result = true;
            if (parameters != null)
            {
                var mailGroupMode = parameters.GetMailGroupPageModelAccessor()?.IsMailGroupMode;
                // A missing accessor or a null IsMailGroupMode both give true, so group mode is
                // the default; only an explicit false returns false.
                result = mailGroupMode.HasValue ? mailGroupMode.GetValueOrDefault() : true;
            }

            return result;
        }

        public void UpdateIsMailListMode(bool isMailListMode)
        {
            if (_parameters != null)
            {
                // The flag goes to the mail-list accessor; the group-mode accessor is not told.
                _parameters.GetMailListPageModelAccessor()?.ReloadMailListOnPageChanged(isMailListMode);
            }
        }
    }
}

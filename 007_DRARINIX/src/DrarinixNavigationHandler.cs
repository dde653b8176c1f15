/*
 * Decides which page to open next during startup. GetNextPageInternal starts at the case for the
 * last launch action, and each case falls through with goto to the next. The chain runs through
 * analytics consent, mandatory permissions, battery optimization, the notification explanation,
 * SIM state, account presence and restoration, provisioning, and finally the main page. The first
 * check that needs a page returns its route. Several checks store state as they run, so repeated
 * calls can give different answers.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Common.Settings;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Data.Models;
using BelriVo.Core.Dependency;
using BelriVo.Core.Notification;
using BelriVo.Core.UI;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.ViewModels;
using BelriVo.Core.Utility;
using DRARINIX.Provisioning;
using DRARINIX.Settings;
using DRARINIX.Utility;
using DRARINIX.ViewModels;
using Plugin.Permissions;
using Unity;

namespace DRARINIX
{
    public class DrarinixNavigationHandler : BelriVoNavigationHandler
    {
        protected internal IProvisioningFromExternalService ProvisioningFromExternalService { get; set; }

        protected internal IFormsDeviceUtil DeviceUtil { get; }

        public DrarinixNavigationHandler(
            IProvisioningFromExternalService provisioningFromExternalService,
            IFormsDeviceUtil deviceUtil)
        {
            ProvisioningFromExternalService = provisioningFromExternalService;
            DeviceUtil = deviceUtil;
        }

        public override async Task<NavigationInfo> GetNextPage(LaunchAction lastAction)
        {
            return await GetNextPageInternal(lastAction);
        }
        
        private async Task<NavigationInfo> GetNextPageInternal(LaunchAction lastAction)
        {
            // The last action picks where the chain starts, and later actions skip earlier checks.
            // For example, Widget starts at the battery check, while Initial runs every step.
            switch (lastAction)
            {
                case LaunchAction.Initial:
                case LaunchAction.Accounts:
                    // for Analytics Page
                    if (await IsNeedShowAnalyticsPage())
                    {
                        // The analytics page is opened with the Initial startup purpose attached
                        // to its parameters.
                        var parameters = new Prism.Navigation.NavigationParameters().SetStartupPurpose(
                            StartupPurpose.Initial);
                        return new NavigationInfo("/NavigationPage/AnalyticsPage", parameters);
                    }

                    goto case LaunchAction.MailPriority;

                case LaunchAction.MailPriority:
                    // for Request Permissions Page (permissions required application initializing  accept)
                    if (!await AreMandatoryPermissionsAccepted())
                    {
                        return new NavigationInfo("/NavigationPage/RequestPermissionsPage");
                    }

                    goto case LaunchAction.Widget;
                case LaunchAction.Widget:
                    // for DRARINIX requirement battery optimizations
                    if (await IsNeedShowIgnoreBatteryOptimizationsPageAsync())
                    {
                        return new NavigationInfo("/NavigationPage/IgnoreBatteryOptimizationsPage");
                    }

                    goto case LaunchAction.Share;
                case LaunchAction.Share:
                    if (IsNeedShowNotificationPermissionSettingsPage())
                    {
                        // The explanation is recorded as displayed before its route is returned.
                        DependencyManager.Instance.Container.Resolve<INotificationPermissionExplanation>().SetDisplayed();
                        return new NavigationInfo("/NavigationPage/NotificationPermissionExplanationPage");
                    }

                    goto case LaunchAction.Wizard;
                case LaunchAction.Wizard:
                case LaunchAction.Camera:
                    // for Requirements Screen
                    var info = await DeviceUtil.CheckSimStateAsync(true);
                    if (info != null)
                    {
                        return info.Value;
                    }

                    // for DRARINIX Address Portability or DRARINIX Address Portability Restoration.
                    if (await HasAccount())
                    {
                        var accountRecoverer = BelriVo.Core.Dependency.DependencyManager.Instance.Container.Resolve<IAccountRecoverer>();
                        // If the account has not been recovered, control jumps ahead to the
                        // provisioning step and skips the restoration page. If it has been
                        // recovered, the restoration page is shown.
                        if (!accountRecoverer.IsRecovered())
                        {
                            goto case LaunchAction.DrarinixAccountAutoSetPage;
                        }

                        return new NavigationInfo("/NavigationPage/DrarinixAccountRestorationPage");
                    }

                    // With no account at all, startup goes to the address-portability confirmation
                    // page.
                    return new NavigationInfo("/NavigationPage/ConfirmDrarinixAddressPortabilityPage");

                case LaunchAction.DrarinixAccountAutoSetPage:
                    // if address Portability.
                    if (ProvisioningFromExternalService.CloseAfterSetProvisioningResultIfNecessary(await HasAccount()))
                    {
                        return default(NavigationInfo);
                    }

                    goto case LaunchAction.MailboxDropped;
                case LaunchAction.MailboxDropped:
                case LaunchAction.MailboxDroppedV2:
                    // for MainPage (End for Startup)
                    SendCurrentUnreadMessageCount();

                    return new NavigationInfo("/RootPage/NavigationPage/MainPage");
                default:
                    // Any launch action without a case is rejected.
                    throw new ArgumentException();
            }
        }

        protected override async Task<bool> AreMandatoryPermissionsAccepted()
        {
            // Lists which mandatory permissions are still ungranted. If any remain, the
            // permissions page is needed.
            var shouldRequestPermissions =
                await PermissionsUtil.FilterUngrantedPermissionsAsync(CrossPermissions.Current,
                    PermissionsUtil.MandatoryPermissions);
            return !shouldRequestPermissions.Any();
        }

        protected override async Task<bool> IsNeedShowAnalyticsPage()
        {
            var agreementVersionCodeManager = new AgreementVersionCodeManager();
            try
            {
                // Only the Show and ShowOnlyNewUser statuses lead to the analytics page. Any other
                // status gives false.
                var status = await agreementVersionCodeManager.GetAnalyticsConsentStatusAsync();
                if (status == AgreementVersionCodeManager.AnalyticsConsentStatus.ShowOnlyNewUser ||
                    status == AgreementVersionCodeManager.AnalyticsConsentStatus.Show)
                {
                    return true;
                }
            }
            catch (DatabaseFullStorageException)
            {
                // A full-storage database error is passed to the device utility, and the method
                // then returns false so startup continues.
                DeviceUtil.HandleFullStorage();
            }

            return false;
        }

        protected override Task<bool> IsNeedShowIgnoreBatteryOptimizationsPageAsync()
        {
            return TaskUtil.RunSync(() =>
            {
                var drarinixDeviceIgnoringBatteryOptimizations = DependencyManager.Instance.Container.Resolve<IDrarinixIgnoringBatteryOptimizations>();
                var deviceInformationUtil = DependencyManager.Instance.Container.Resolve<IDeviceInformationUtil>();

                // Each last-checked value is read before the current value is stored over it, so
                // the comparison below sees the previous run. A second call with no app or OS
                // change therefore returns false.
                var lastCheckedAppVersion = drarinixDeviceIgnoringBatteryOptimizations.GetInternalVersionLastCheckedToBatteryOptimization();
                var currentAppVersion = DependencyManager.Instance.Container.Resolve<IApplicationInformationUtil>().GetInternalVersion();
                drarinixDeviceIgnoringBatteryOptimizations.SetInternalVersionLastCheckedToBatteryOptimization(currentAppVersion);
                
                var lastCheckedOsVersion = drarinixDeviceIgnoringBatteryOptimizations.GetOsVersionLastCheckedToBatteryOptimization();
                var currentOsVersion = deviceInformationUtil.GetInternalOsVersion();
                drarinixDeviceIgnoringBatteryOptimizations.SetOsVersionLastCheckedToBatteryOptimization(currentOsVersion);

                var checkedIgnoringBatteryOptimizations = drarinixDeviceIgnoringBatteryOptimizations.IsCheckedFromNavigation();
                // The navigation-checked flag is set whatever the result, so the first-time
                // condition applies only once.
                drarinixDeviceIgnoringBatteryOptimizations.SetCheckedFromNavigation(true);

                // NOTE: Ensure to cancel the notification about ignoring battery optimizations
                var cancelIgnoreBatteryOptimizationsRequest = new NotificationContainerBuilder(NotificationType.IgnoreBatteryOptimization).Build();
                // The pending battery-optimization notification is cancelled on every call,
                // whether or not the page is shown.
                DependencyManager.Instance.Container.Resolve<IPlatformNotificationService>().Cancel(cancelIgnoreBatteryOptimizationsRequest);

                // True only when the app is not ignoring battery optimizations and one of three
                // things holds: it was never checked from navigation, the app version changed, or
                // the OS version changed and the model check requires it. Because && binds tighter
                // than ||, the model check applies only to the OS change. For example, same app,
                // new OS and a false model check gives false.
                var needShowIgnoreBatteryOptimizationsPage =
                    !DependencyManager.Instance.Container.Resolve<IIgnoringBatteryOptimizations>().IsIgnoringBatteryOptimizations() &&
                    (!checkedIgnoringBatteryOptimizations ||
                    currentAppVersion != lastCheckedAppVersion ||
                    currentOsVersion != lastCheckedOsVersion && drarinixDeviceIgnoringBatteryOptimizations.CheckModelAndOsVersionNeedToIgnoringBatteryOptimizations());

                return needShowIgnoreBatteryOptimizationsPage;
            });
        }

        internal void SendCurrentUnreadMessageCount()
        {
            // Not awaited, so the main-page route is returned without waiting for the count to be
            // sent.
            Task.Run(async () =>
            {
                await BelriVo.Core.Common.Notification.UnreadMessageCountSender.Instance.SendCurrentUnreadMessageCountAsync();
            });
        }

        protected virtual bool IsNeedShowNotificationPermissionSettingsPage()
        {
            var service = DependencyManager.Instance.Container.Resolve<IPlatformNotificationService>();
            var explanation = DependencyManager.Instance.Container.Resolve<INotificationPermissionExplanation>();

            // Requires notifications to be disabled and the explanation to ask for display.
            return !service.IsNotificationEnabled() && explanation.ShouldDisplayDialog();
        }
    }
}

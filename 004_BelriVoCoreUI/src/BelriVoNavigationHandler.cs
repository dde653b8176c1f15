/*
 * Works out which startup page follows a completed launch step and can navigate to it. GetNextPage
 * walks a fixed chain: EULA, battery-optimization exemption, account creation, analytics consent,
 * then the main page. Each step checks a virtual predicate and either returns that step's page or
 * jumps with goto case to the next step. Subclasses can change the flow by overriding the
 * predicates. GotoNextPageAsync and GotoNextPage both resolve the next page through GetNextPage
 * and then hand its path and parameters to a Prism navigation service.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Common.Settings;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models;
using BelriVo.Core.Utility;
using Prism.Navigation;
using Unity;
using BelriVo.Core.Common.Utility;

namespace BelriVo.Core.UI
{
    public class BelriVoNavigationHandler : INavigationHandler
    {
        /// <summary>
        /// Prefix for every chain page except the last one, which is built as
        /// "/RootPage/NavigationPage/MainPage".
        /// </summary>
        protected const string NavigationPage = "/NavigationPage";
        protected CommonDataStore DataStore { get; }

        public BelriVoNavigationHandler() : this(new CommonDataStore())
        {
        }

        public BelriVoNavigationHandler(CommonDataStore dataStore)
        {
            this.DataStore = dataStore;
        }

        /// <summary>
        /// Worked example: for Initialize, with the EULA agreed, no battery page needed, an account
        /// present and analytics not needed, the code falls through four cases and returns the main
        /// page. Any LaunchAction without a case throws ArgumentException.
        /// </summary>
        public virtual async Task<NavigationInfo> GetNextPage(LaunchAction lastAction)
        {
            switch (lastAction)
            {
                case LaunchAction.Initialize:
                    {
                        if (!(await IsAgreedEula()))
                        {
                            // The EULA page gets the Confirm startup purpose as a navigation
                            // parameter. The analytics page below gets the same.
                            var parameters = new NavigationParameters().SetStartupPurpose(StartupPurpose.Confirm);
                            return new NavigationInfo($"{NavigationPage}/EulaPage", parameters);
                        }
                        else
                        {
                            // The goto case jumps keep the steps in order, so a later LaunchAction
                            // starts the checks partway down the chain.
                            goto case LaunchAction.AgreeEula;
                        }
                    }

                case LaunchAction.AgreeEula:
                    {
                        if (await IsNeedShowIgnoreBatteryOptimizationsPageAsync())
                        {
                            return new NavigationInfo($"{NavigationPage}/IgnoreBatteryOptimizationsPage");
                        }

                        goto case LaunchAction.IgnoringBatteryOptimizations;
                    }

                case LaunchAction.IgnoringBatteryOptimizations:
                case LaunchAction.AcceptPermissions:
                    {
                        if (!(await HasAccount()))
                        {
                            return new NavigationInfo($"{NavigationPage}/AccountCreatePage");
                        }

                        goto case LaunchAction.CreateAccount;
                    }

                case LaunchAction.CreateAccount:
                case LaunchAction.ShowWelcomeMessage:
                    {
                        if (await IsNeedShowAnalyticsPage())
                        {
                            var parameters = new NavigationParameters().SetStartupPurpose(StartupPurpose.Confirm);
                            return new NavigationInfo($"{NavigationPage}/AnalyticsPage", parameters);
                        }

                        goto case LaunchAction.ShowAnalyticsAgreement;
                    }

                case LaunchAction.ShowAnalyticsAgreement:
                case LaunchAction.ShowUpdateInfo:
                    {
                        // This is the end of the chain. It is the only path built without the
                        // NavigationPage prefix.
                        return new NavigationInfo("/RootPage/NavigationPage/MainPage");
                    }

                default:
                    {
                        throw new ArgumentException();
                    }
            }
        }

        public async Task GotoNextPageAsync(LaunchAction lastAction, INavigationService navigationService)
        {
            var nextPageInfo = await GetNextPage(lastAction);
            // An empty or null path means no navigation. The base GetNextPage never returns one,
            // but an override could.
            if (string.IsNullOrEmpty(nextPageInfo.PagePath))
                return;
            await navigationService.NavigateAsync(nextPageInfo.PagePath, nextPageInfo.Params);
        }

        public void GotoNextPage(LaunchAction lastAction, INavigationService navigationService)
        {
            // TaskUtil.GetResult turns the async lookup into a synchronous call. The NavigateAsync
            // task below is not awaited, so this method returns before navigation finishes.
            var nextPageInfo = TaskUtil.GetResult(() => this.GetNextPage(lastAction));
            if (string.IsNullOrEmpty(nextPageInfo.PagePath))
                return;
            navigationService.NavigateAsync(nextPageInfo.PagePath, nextPageInfo.Params);
        }

        protected virtual Task<bool> IsAgreedEula()
        {
            return Task.FromResult(new AgreementVersionCodeManager().IsAgreedEula());
        }

        protected virtual Task<bool> AreMandatoryPermissionsAccepted()
        {
            return Task.FromResult(true);
        }

        protected virtual async Task<bool> HasAccount()
        {
            var manager = new AccountManager();
            var count = await manager.GetAllAccountAsync();
            // True when at least one account is stored.
            return count.Any();
        }

        protected virtual Task<bool> IsWelcomeMessageShown()
        {
            return Task.FromResult(true);
        }

        protected virtual Task<bool> IsNeedShowAnalyticsPage()
        {
            // The base version returns false, so the base chain never shows AnalyticsPage.
            return Task.FromResult(false);
        }

        protected virtual Task<bool> IsUpdateInfoShown()
        {
            return Task.FromResult(true);
        }

        protected virtual async Task<bool> IsNeedShowIgnoreBatteryOptimizationsPageAsync()
        {
            var isIgnoringBatteryOptimizations =
                DependencyManager.Instance.Container.Resolve<IIgnoringBatteryOptimizations>()
                    .IsIgnoringBatteryOptimizations();
            var isFirstLaunch = false;
            // A null IsFirstLaunch is treated as "settings not yet loaded", so the settings data
            // is loaded before the flag is read again.
            if (LocalSettings.IsFirstLaunch == null) await this.DataStore.GetSettingsDataAsync();

            if (LocalSettings.IsFirstLaunch == true) isFirstLaunch = true;
            // Both values are already computed before this line. The result is true only when the
            // app is not exempt from battery optimization and the flag is exactly true. Example:
            // exempt = false, IsFirstLaunch = true gives true. A flag that is still null or false
            // gives false.
            return !isIgnoringBatteryOptimizations & isFirstLaunch;
        }
    }
}

/*
 * Runs the splash step of launch. On arrival it reads the launch type, and if an in-app backup is
 * already executing it shows the backup/restore splash's error dialog for that type and stops.
 * Otherwise, after a fixed pause, it asks the navigation handler for the main launch page. It then
 * either opens the backup/restore page or shows an error alert and closes the app.
 */
using System.Threading.Tasks;
using BelriVo.Core.UI;
using BelriVo.Core.Dependency;
using Unity;
using DRARINIX.Extensions;
using Prism.Navigation;
using Prism.Services;
using BelriVo.Core.UI.Utility;
using DRARINIX.InAppBackup;

namespace DRARINIX.ViewModels
{
    public class DrarinixSplashPageViewModel : IDrarinixSplashPageViewModel, INavigationAware
    {
        private const string LogTag = "DrarinixSplashPageViewModel";
        private INavigationHandler _navigationHandler { get; }
        private IPageDialogService _dialogService { get; }

        public DrarinixSplashPageViewModel(INavigationHandler navigationHandler, IPageDialogService dialogService)
        {
            _navigationHandler = navigationHandler;
            _dialogService = dialogService;
        }


        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        public async void OnNavigatedTo(NavigationParameters parameters)
        {
        }

        public async void OnNavigatingTo(NavigationParameters parameters)
        {
            var type = parameters.GetLaunchType();
            var currenttValue = DrarinixOperationRestrictManager.InAppBackupState;
            // アプリ内バックアップ中であればエラー
            if (currenttValue == InAppBackupState.Executing)
            {
                // Awaiting here hands control back to the navigation caller before the splash is
                // resolved from the container and the dialog is shown.
                await Task.Delay(10);
                var splash = DependencyManager.Instance.Container.Resolve<IBackupRestoreSplash>();
                splash.ShowErrorDialog(type);
                return;
            }

            // バックアッププロビジョニングがOFF以外ならバックアッププロビジョねーじょんが必要
            await CheckProvisioningStatusAsync(type);
        }

        private async Task CheckProvisioningStatusAsync(string type)
        {

            // A fixed two-second wait comes before the main launch page is looked up.
            await Task.Delay(2000);

            var nextPage = await _navigationHandler.GetNextPage(LaunchAction.Main);
            // Only a next page whose path begins with "/RootPage" leads on to the backup/restore
            // page; any other path is treated as a provisioning failure.
            if (nextPage.PagePath.StartsWith("/RootPage"))
            {
                var splash = DependencyManager.Instance.Container.Resolve<IBackupRestoreSplash>();
                splash.StartBackupRestorePage(type);
            }
            else
            {
                await _dialogService.DisplayAlertAsync(Resources.DrarinixResources.BackupProvErrorTitle,
                    Resources.DrarinixResources.BackupProvErrorMessage,
                    BelriVo.Core.UI.Resources.AppResources.OK);
                // The app is closed only after the alert has been dismissed, because the alert is
                // awaited first.
                var appcloser = BelriVo.Core.Dependency.DependencyManager.Instance.Container.Resolve<IApplicationCloser>();
                appcloser.CloseApplication(true);
            }
        }
    }
}

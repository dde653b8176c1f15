/*
 * Drives an error page that, once created, shows an alert saying an old app exists and then closes
 * the application after the alert is dismissed.
 */
using BelriVo.Core.Logging;
using DRARINIX.Common.Droid.Resources;
using BelriVo.Core.UI.Resources;
using System;
using System.Threading.Tasks;
using BelriVo.Core.Dependency;
using Prism.AppModel;
using Prism.Navigation;
using Prism.Services;
using Unity;
using Xamarin.Forms;
using BelriVo.Core.UI.Utility;

namespace DRARINIX.Common.Droid.ViewModels
{
    public class OldAppExistsErrorPageViewModel
    {
        private readonly IPageDialogService _pageDialogService;

        public OldAppExistsErrorPageViewModel(IPageDialogService pageDialogService)
        {
            _pageDialogService = pageDialogService;
            // Started without being awaited, so the constructor returns before the alert appears.
            InitializeAsync();
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        private async void InitializeAsync()
        {
            await Task.Delay(50);
            // The title is empty and there is no cancel button, so OK is the only way to dismiss
            // the alert, and the app closes right after.
            await _pageDialogService.DisplayAlertAsync("", DrarinixDroidResources.OldAppExistsAlertDialogMessage, null, AppResources.OK);
            DependencyManager.Instance.Container.Resolve<IApplicationCloser>().CloseApplication(closeMainWindow: true);
        }
    }
}

/*
 * Replaces the base account-creation step with a confirmation for the multi-device setting.
 * Navigation to the account-creation page happens only after the user accepts.
 */
using BelriVo.Core.UI.ViewModels;
using DRARINIX.Resources;
using Prism.Navigation;
using Prism.Services;
using System.Threading.Tasks;


namespace DRARINIX.ViewModels
{
    /// <summary>
    /// KDDI用アカウント設定一覧ページViewModelヘルパー。
    /// </summary>
    public class DrarinixAccountSettingsViewModelHelper : AccountSettingsPageViewModelHelper
    {
        /// <summary>
        /// アカウント作成画面に遷移する
        /// </summary>
        /// <param name="navigationService">ナビゲーションサービス。</param>
        /// <param name="dialogService">ダイアログサービス。</param>
        /// <returns>なし</returns>
        public override async Task ShowCrateAccountPageAsync(INavigationService navigationService, IPageDialogService dialogService)
        {
            // The title is null. Only the accept button opens DrarinixCreateAccountPage, while
            // cancelling completes the task and leaves the user on the current page.
            if (await dialogService.DisplayAlertAsync(null, DrarinixResources.MultiDeviceSettingConfirmMessage, DrarinixResources.ProvSettingAccept, DrarinixResources.ProvSettingCancel))
            {
                // 複数台持ち用設定：アカウント作成遷移先へ遷移（端末情報選択画面）
                await navigationService.NavigateAsync(nameof(DRARINIX.Views.DrarinixCreateAccountPage)).ConfigureAwait(false);
            }
        }
    }
}

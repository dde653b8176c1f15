/*
 * Overrides how the shared mail folder settings view model changes a folder's notification mode.
 * An action sheet offers standard or folder-specific notification, and the model method for the
 * chosen option is called. The folder-specific choice first shows an explanation that the user
 * must accept. The constructor keeps its own references to the same dialog service and model it
 * hands to the base class.
 */
using System.Threading.Tasks;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.ViewModels;
using Prism.Navigation;
using Prism.Services;
using DRARINIX.Resources;

namespace DRARINIX.ViewModels
{
    public class DrarinixMailFolderSettingsPageViewModel : MailFolderSettingsPageViewModel
    {
        private readonly IPageDialogService _pageDialogService;
        private readonly IMailFolderSettingsPageModel _model;

        public DrarinixMailFolderSettingsPageViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IMailFolderSettingsPageModel model
            ) : base(
                navigationService,
                pageDialogService,
                model
                )
        {
            _pageDialogService = pageDialogService;
            _model = model;
        }

        protected override async Task RequestChangeNotificationAsync()
        {
            // 通知設定の種別を決めてもらう.
            var ret = await _pageDialogService.DisplayActionSheetAsync(
                AppResources.Notifications,
                AppResources.Cancel,
                null,
                AppResources.FolderNotificationSettingsStandard,
                AppResources.FolderNotificationSettingsFolderSpecific
                );

            // Equals is called on the resource string, not on the result. A null result or the
            // Cancel label therefore matches neither branch, and nothing changes.
            if (AppResources.FolderNotificationSettingsStandard.Equals(ret))
            {
                // 標準の通知設定なら問答無用でそのまま設定
                await _model.ChangeFolderNotificationStandardAsync();
            }
            else if (AppResources.FolderNotificationSettingsFolderSpecific.Equals(ret))
            {
                // フォルダー固有の通知設定の場合は、操作説明を出してから進む.
                if (!await _pageDialogService.DisplayAlertAsync(
                    null,
                    DrarinixResources.FolderNotificationRegisterOperationExplanation,
                    AppResources.OK,
                    AppResources.Cancel
                    ))
                {
                    // Declining the explanation abandons the change before the model is touched.
                    return;
                }
                await _model.ChangeFolderNotificationFolderSpecificAsync();
            }
        }
    }
}

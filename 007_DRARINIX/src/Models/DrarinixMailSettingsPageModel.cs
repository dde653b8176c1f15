/*
 * Customizes the mail settings screen by adding four kinds of entries to the base setting group:
 * an external-image switch, an optional individual notification entry, an analytics consent entry
 * and a backup/restore entry. MakeSettingGroup builds these entries and fills their initial state
 * from the common settings store. RefreshSettingGroup re-reads that store in the background and
 * pushes the analytics text and image switch state into the items already shown. Both paths share
 * GetAnalyticsSettingAsync and GetExternalImageSettingAsync, and items are found again by their
 * localized titles, so those titles must match between the two methods.
 */
using BelriVo.Core;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Notification;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Models.Setting;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Utility;
using DRARINIX.Notification;
using DRARINIX.Resources;
using Prism.Navigation;
using System;
using System.Linq;
using System.Threading.Tasks;
using Unity;

namespace DRARINIX.Models
{
    public class DrarinixMailSettingsPageModel : MailSettingsPageModel
    {
        private IIndividualNotificationService _individualNotificationService;

        /// <summary>
        /// The public constructor resolves the individual notification service from the container.
        /// The next constructor adds a new CommonDataStore and the resolved platform notification
        /// service, and the last one hands both to the base class.
        /// </summary>
        public DrarinixMailSettingsPageModel() :
            this(DependencyManager.Instance.Container.Resolve<IIndividualNotificationService>())
        {

        }

        internal DrarinixMailSettingsPageModel(IIndividualNotificationService individualService) :
            this(individualService, new CommonDataStore(), DependencyManager.Instance.Container.Resolve<IPlatformNotificationService>())
        {

        }

        internal DrarinixMailSettingsPageModel(IIndividualNotificationService individualService,
            CommonDataStore dataStore, IPlatformNotificationService notificationService) : base(dataStore, notificationService)
        {
            _individualNotificationService = individualService;
        }

        /// <summary>
        /// 設定画面の項目のデータを更新する
        /// </summary>
        public override void RefreshSettingGroup()
        {
            base.RefreshSettingGroup();

            // The update runs as an unawaited task after the base refresh, so this method returns
            // before the analytics text and switch state change.
            Task.Run(async () =>
            {
                // Only the first setting group is searched; with no groups nothing is updated.
                if (SettingGroups.Any())
                {
                    //Analyticsの設定を反映
                    var anlyticsItem = SettingGroups.FirstOrDefault()?
                                                    .FirstOrDefault(item => item.Title == DrarinixResources.AnalyticsPageSettingTitle);
                    // The analytics item is matched by the same localized title that
                    // MakeSettingGroup gives it, and is skipped if absent.
                    if (anlyticsItem != null)
                    {
                        string analyticsSetting = await GetAnalyticsSettingAsync(_datastore);
                        anlyticsItem.UpdateDetail(analyticsSetting);
                    }

                    // The external image switch is found the same way, by the title it was created
                    // with.
                    var externalImageItem = SettingGroups.FirstOrDefault()?
                                                   .FirstOrDefault(item => item.Title == AppResources.LoadExternalImageSetting);
                    if (externalImageItem != null)
                    {
                        bool isLoadExternalImage = await GetExternalImageSettingAsync(_datastore);
                        externalImageItem.UpdateSwitchStatus(isLoadExternalImage);
                    }
                }
            });
        }

        /// <summary>
        /// 設定項目の作成処理
        /// </summary>
        /// <returns>設定項目のインスタンス</returns>
        protected override async Task<SettingGroupModel> MakeSettingGroup()
        {
            var settingGroup = await base.MakeSettingGroup();

            // The switch takes its initial state from the value stored under
            // LoadExternalImageSettingKey in _datastore.
            var settingItem = await SettingItemModel.SwitchingItem(AppResources.LoadExternalImageSetting,
                                                                SettingsSwitchType.LoadExternalImageSettingKey, _datastore);
            var otherSettingItem = settingGroup.FirstOrDefault(arg => arg.Title == AppResources.FilterList);

            // Places the switch right after the filter list item; for example, a filter list at
            // index 3 puts the switch at index 4.
            var index = settingGroup.IndexOf(otherSettingItem) + 1;
            settingGroup.Insert(index, settingItem);

            // The individual notification entry is added only when the service reports itself as
            // available.
            if (_individualNotificationService.IsAvailable)
            {
                SettingItemModel individual = SettingItemModel.NavigationItem(DrarinixResources.IndividualNotificationSetting,
                                                                              "DrarinixIndividualNotificationSettingPage");
                settingGroup.Add(individual);
            }

            //解析設定
            var analyticsItem = SettingItemModel.NavigationItem(DrarinixResources.AnalyticsPageSettingTitle,
                                                                 "AnalyticsPage", MakeAnalyticsPageNavigationParams);
            // The analytics entry opens AnalyticsPage with parameters from
            // MakeAnalyticsPageNavigationParams. Its detail shows the current agree or disagree
            // text.
            string analyticsSetting = await GetAnalyticsSettingAsync(_datastore);
            analyticsItem.UpdateDetail(analyticsSetting);
            settingGroup.Add(analyticsItem);

            // Backup and restore is appended last, after the optional notification entry and the
            // analytics entry.
            var backupItem = SettingItemModel.NavigationItem(DrarinixResources.BackupRestore, "DrarinixBackupRestorePage");
            settingGroup.Add(backupItem);

            return settingGroup;
        }

        /// <summary>
        /// 通知設定用項目のインスタンスを作成
        /// </summary>
        /// <returns>設定項目のインスタンス</returns>
        public override async Task<SettingItemModel> CreateDefaultNotificationSettingItemAsync()
        {
            // Only the first notification setting is used. It is captured when the item is built
            // and passed to OpenSettings when the dialog action runs.
            var settings = await _notificationService.GetAllSettingsAsync();
            var notification = settings.FirstOrDefault();

            return SettingItemModel.DialogItem(AppResources.DefaultNotificationSetting,
                                               DrarinixResources.IndividualNotificationRegisterOperationExplanation,
                                               () => _notificationService.OpenSettings(notification));
        }

        // 解析への同意
        protected async Task<string> GetAnalyticsSettingAsync(CommonDataStore dataStore)
        {
            ISettings commonSetting = await dataStore.GetSettingsDataAsync();
            // Missing settings count as not agreed.
            if(commonSetting == null)
            {
                return DrarinixResources.AnalyticsDisAgree;
            }
            else if (commonSetting.AgreedAdIDVersionCode == -1 ||
                        commonSetting.AgreedAnalyticsVersionCode == -1)
            {
                // A value of -1 in either consent version code means disagree. For example, an
                // AdID code of 2 with an analytics code of -1 still returns AnalyticsDisAgree;
                // both codes must differ from -1 to agree.
                return DrarinixResources.AnalyticsDisAgree;
            }

            return DrarinixResources.AnalyticsAgree;
        }

        // 画像読み込みへの同意
        protected async Task<bool> GetExternalImageSettingAsync(CommonDataStore dataStore)
        {
            ISettings commonSetting = await dataStore.GetSettingsDataAsync();
            // With no stored settings, the switch defaults to off.
            return commonSetting != null && commonSetting.IsLoadExternalImage;
        }

        // 解析画面のパラメータ
        private NavigationParameters MakeAnalyticsPageNavigationParams()
        {
            NavigationParameters parameters = new NavigationParameters();
            // Tags the navigation with the ConsentAnalytics startup purpose; it is passed as a
            // delegate rather than a built value.
            return parameters.SetStartupPurpose(StartupPurpose.ConsentAnalytics);
        }
    }
}

/*
 * Builds the single group of entries on the mail settings page. It contains navigation items for
 * filters, signature and account settings, plus default notifications when the notification
 * service reports that setting as available. Initialize must be awaited first; it clears
 * SettingGroups and adds the group returned by MakeSettingGroup. The signature entry's detail text
 * comes from the stored IsUseSignature setting, and RefreshSettingGroup later re-reads it to
 * update that same entry in place. Constructors resolve the notification service from the
 * dependency container unless one is passed in.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Notification;
using BelriVo.Core.UI.Models.Setting;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Views;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Unity;

namespace BelriVo.Core.UI.Models
{
public class MailSettingsPageModel : IMailSettingsPageModel, IDisposable
{
    #region インスタンス変数

    protected IPlatformNotificationService _notificationService;
    private IPageDialogService _dialogService;

    private SettingGroupModel _settingGroup;
    private bool _disposed { get; set; }

    #endregion

    #region コンストラクター

    public MailSettingsPageModel()
        : this(new CommonDataStore(), DependencyManager.Instance.Container.Resolve<IPlatformNotificationService>())
    {
    }

    internal MailSettingsPageModel(CommonDataStore datastore)
        : this(datastore, DependencyManager.Instance.Container.Resolve<IPlatformNotificationService>())
    {
    }

    /// <summary>
    /// Owns the SettingGroups collection; the groups inside it are disposed separately in Dispose.
    /// </summary>
    private CompositeDisposable _diposable { get; } = new CompositeDisposable();
    public ReactiveCollection<SettingGroupModel> SettingGroups { get; } = new ReactiveCollection<SettingGroupModel>();

    /// <summary>
    /// Registers SettingGroups for disposal. It stores the data store read by
    /// GetSignatureItemDetail and the service checked by MakeSettingGroup.
    /// </summary>
    protected internal MailSettingsPageModel(CommonDataStore datastore, IPlatformNotificationService notificationService)
    {
        SettingGroups.AddTo(_diposable);
        _datastore = datastore;
        _notificationService = notificationService;
    }

    public async Task Initialize()
    {
        await InitItems();
    }

    private async Task InitItems()
    {
        // Clearing first means a repeated Initialize replaces the group instead of adding a second
        // one.
        SettingGroups.Clear();
        _settingGroup = await MakeSettingGroup();
        SettingGroups.Add(_settingGroup);
    }

    /// <summary>
    /// Virtual so subclasses can build a different set of entries. The order of the Add calls is
    /// the order in which entries appear in the group.
    /// </summary>
    protected virtual async Task<SettingGroupModel> MakeSettingGroup()
    {
        var settingGroup = new SettingGroupModel("");

        // メールフィルター
        settingGroup.Add(SettingItemModel.NavigationItem(
            AppResources.FilterList, nameof(MailFilterListPage)));
        // The detail is awaited before the item is added, so the signature entry shows its use or
        // unuse text from the start.
        var signatureDetail = await GetSignatureItemDetail();
        var signatureItem = SettingItemModel.NavigationItem(
            AppResources.SignatureSetting, nameof(SignatureSettingsPage));
        signatureItem.UpdateDetail(signatureDetail);
        settingGroup.Add(signatureItem);

        // アカウント設定
        settingGroup.Add(SettingItemModel.NavigationItem(
            AppResources.AccountSetting, nameof(AccountSettingsPage)));

        // The default-notification entry is added only when the platform service reports that
        // setting as available.
        if (_notificationService.IsDefaultNotificationSettingAvailable)
        {
            var item = await CreateDefaultNotificationSettingItemAsync();
            settingGroup.Add(item);
        }

        return settingGroup;
    }

    protected internal async Task<string> GetSignatureItemDetail()
    {
        // Settings are fetched from the data store on every call, so each refresh reflects the
        // latest stored value.
        ISettings settingsData = await _datastore.GetSettingsDataAsync();
        return settingsData.IsUseSignature
            ? AppResources.SignatureSettingDetailUse
            : AppResources.SignatureSettingDetailUnUse;
    }

    /// <summary>
    /// Virtual so subclasses can return a different item. The base version builds a navigation
    /// entry to DefaultNotificationSettingPage.
    /// </summary>
    public virtual Task<SettingItemModel> CreateDefaultNotificationSettingItemAsync()
    {
        return TaskUtil.RunSync(() =>
            SettingItemModel.NavigationItem(AppResources.DefaultNotificationSetting,
                nameof(DefaultNotificationSettingPage)));
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // Repeated calls return here, so the collection and the groups are disposed only once.
        if (_disposed)
        {
            return;
        }

        _disposed = true;
        if (disposing)
        {
            _diposable.Dispose();
            // Each group is disposed individually in addition to the collection that holds it.
            foreach (var settingGroup in SettingGroups)
            {
                settingGroup.Dispose();
            }
        }
    }

    ~MailSettingsPageModel()
    {
        Dispose(false);
    }

    #endregion

    protected CommonDataStore _datastore;

    /// <summary>
    /// The body runs on the thread pool and is not awaited, so this method returns before the
    /// signature detail has been updated.
    /// </summary>
    public virtual void RefreshSettingGroup()
    {
        Task.Run(async () =>
        {
            // Does nothing until Initialize has filled SettingGroups.
            if (SettingGroups.Any())
            {
                var commonOptionsGroup = SettingGroups.FirstOrDefault();

                // Finds the signature entry by its localized title, the same resource string
                // MakeSettingGroup used when creating it.
                var signatureItem = commonOptionsGroup?.FirstOrDefault(item =>
                    item.Title == AppResources.SignatureSetting);
                if (signatureItem != null)
                {
                    var detail = await GetSignatureItemDetail();
                    signatureItem.UpdateDetail(detail);
                }
            }
        });
    }
}
}

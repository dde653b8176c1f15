/*
 * Fetches update information through a server client, stores it, and keeps the notify-update
 * settings in step so dialogs and notifications reappear when the announced update changes. A
 * combined request first asks for device-specific update information, then for general data (info
 * addresses, defined profile icons, polling period). It then stores the next fetch time and
 * whether to check again on foreground, and finally re-applies mail filters that have a
 * from-address condition. The time source decides when the next fetch is due, and the constructors
 * let the client, data store, icon service and clock be swapped.
 */
using Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BelriVo.Core.Common.DataStore;
using BelriVo.Core.Common.Protocol.Imap4.Interfaces;
using BelriVo.Core.Common.UpdateNotification.DefinedProfileIcon;
using BelriVo.Core.Common.UpdateNotification.Network;
using BelriVo.Core.Common.UpdateNotification.Utility;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Resources;

namespace BelriVo.Core.Common.UpdateNotification
{
    public class UpdateNotificationWorker : IUpdateNotificationWorker
    {
        /// <summary>
        /// Margin so that a fetch time falling due within the next 10 s already counts as due.
        /// </summary>
        private const int MaxAllowedTimeDriftMs = 10 * 1000;//10sec
        /// <summary>
        /// 25 hours; a stored next fetch time farther ahead than this also triggers a fetch.
        /// </summary>
        private const int MaxUpdateNotificationIntervalMs = 25 * 60 * 60 * 1000;//25h
        private readonly IUpdateNotificationClient _client;
        private readonly CommonDataStore _dataStore;
        private readonly IDefinedProfileIconService _iconService;
        private readonly TimeSource _timeSource;

        /// <summary>
        /// Default wiring: real client, new data store and icon service, and a Unix-epoch clock.
        /// </summary>
        public UpdateNotificationWorker()
            : this(new UpdateNotificationClient(), new CommonDataStore(), new DefinedProfileIconService(), new UnixTimeSource())
        {
        }

        public UpdateNotificationWorker(TimeSource timeSource)
            : this(new UpdateNotificationClient(), new CommonDataStore(), new DefinedProfileIconService(), timeSource)
        {
        }

        internal UpdateNotificationWorker(IUpdateNotificationClient client, CommonDataStore dataStore, IDefinedProfileIconService iconService)
            : this(client, dataStore, iconService, new UnixTimeSource())
        {
        }
 
        internal UpdateNotificationWorker(IUpdateNotificationClient client, CommonDataStore dataStore, IDefinedProfileIconService iconService, TimeSource timeSource)
        {
            _client = client;
            _dataStore = dataStore;
            _iconService = iconService;
            _timeSource = timeSource;
        }
 
        public virtual Task InitializeAsync()
        {
            return _client.InitializeAsync(_dataStore);
        }

        public async Task<bool> NeedsFetchUpdateInformation()
        {
            INotifyUpdateSetting settings = await _dataStore.GetNotifyUpdateSettingAsync();

            var currentTime = _timeSource.GetCurrentTimeMilliseconds();

            // The stored time is converted by the time source; null stays null and counts as
            // needing a fetch.
            var nextFetchTime = _timeSource.Translate(settings.NextFetchTime);

            // True when a foreground check was requested, no fetch time exists, the fetch time is
            // due, or it lies beyond 25 h. Example: with now 1,000,000 and next fetch 1,005,000,
            // 1,005,000 < 1,010,000 gives true; a next fetch of 95,000,000 exceeds 91,000,000, so
            // it is also true.
            return settings.ShouldCheckUpdateOnForeground
                   || !nextFetchTime.HasValue
                   || (nextFetchTime < currentTime + MaxAllowedTimeDriftMs)
                   || (nextFetchTime > currentTime + MaxUpdateNotificationIntervalMs);
        }

        public async Task<RequestInformationsResult> RequestInfomationsAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // The restriction is read before the requests, and its value is stored as
            // ShouldCheckUpdateOnForeground for the next due check.
            var backgroundCommunicationRestriction = DependencyManager.Instance.Container.Resolve<IBackgroundCommunicationRestriction>();
            bool isRestricted = backgroundCommunicationRestriction.IsRestricted();
            
            // The device request runs first and, through its own path, may already show a system
            // notification before the general request starts.
            IUpdateInformation eachDeviceResult = await RequestInfomationForEachDeviceAsync(cancellationToken);
            RequestInformationResult result = await RequestInfomationAsync(cancellationToken);

            // Combines both results with the clock; its NextFetchTime value is what gets stored
            // below.
            var RequestInformationsResult = new RequestInformationsResult(result, eachDeviceResult, _timeSource);

            IUpdateNotificationSettingsContainer settingsContainer = new UpdateNotificationSettingsContainerBuilder()
                .ShouldCheckUpdateOnForeground(isRestricted)
                .NextFetchTime(RequestInformationsResult.NextFetchTime())
                .Build();
            await _dataStore.CreateNotifyUpdateSettingAsync(settingsContainer);

            // Filters run after the new info addresses are stored; only filters with an enabled
            // from-address condition are re-applied, one at a time in list order.
            await RequestInfomationFilteringAsync();
            return RequestInformationsResult;
        }

        internal async Task RequestInfomationFilteringAsync()
        {
            var filterList = await _dataStore.GetFilterListAsync();
            var targetFilterList = filterList.Where(arg => arg.IsEnableFromAddressCondition());

            foreach (var filter in targetFilterList)
            {
                await _dataStore.ApplyFilteringRulesAsync(filter);
            }
        }

        public virtual async Task<RequestInformationResult> RequestInfomationAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            var result = await _client.RequestInfomationAsync(cancellationToken);

            // A null client result leaves the stored addresses, icons and polling period
            // untouched.
            if (result == null)
            {
                return null;
            }

            IList<string> infoAddresses = result.GetInfoAddresses();
            var definedProfileIcons = result.GetDefinedProfileIcons();

            await _dataStore.CreateInfoAddressListAsync(infoAddresses);
            await _dataStore.CreateDefinedProfileIconListAsync(definedProfileIcons);
            // Icon sync reads the list back from the store, so it sees the icons just written.
            await SyncDefiendProfileIconAsync(_dataStore, _iconService);
            await ApplyPollingPeriodAsync(result.PollingPeriod);

            return new RequestInformationResult(infoAddresses, definedProfileIcons);
        }

        public virtual async Task<IUpdateInformation> RequestInfomationForEachDeviceAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // Read before the overwrite so the old and new notices can be compared.
            var beforeResult = await _dataStore.GetUpdateInformationAsync();

            var result = await _client.RequestInfomationForEachDeviceAsync(cancellationToken);

            // On a null reply the stored information is returned as it was, and no settings or
            // notification are touched.
            if (result == null)
            {
                return beforeResult;
            }

            IUpdateInformation info = result.ToUpdateInformation();
            
            // The builder only gets the flags that need resetting; if neither check fires it is
            // still built and saved without any flag calls.
            var settingsBuilder = new UpdateNotificationSettingsContainerBuilder();
            if (NeedsClearDoNotDisplayDialogFromNextTime(beforeResult, info))
            {
                settingsBuilder.DoNotDisplayDialogFromNextTime(false);
            }

            if (NeedsClearIsNotifiedAndIsOkButtonPressed(beforeResult, info))
            {
                settingsBuilder
                    .IsNotifiedByNotification(false)
                    .IsNotifiedByDialog(false)
                    .IsOkButtonPressed(false);
            }

            var resultInformation = await _dataStore.CreateUpdateInformationAsync(info);
            await _dataStore.CreateNotifyUpdateSettingAsync(settingsBuilder.Build());
            // Uses the stored copy returned by the data store, after the flags above are saved, so
            // the notification check sees the reset flags.
            await UpdateNotificationDisplayController.ShowUpdateNotificationIfNeededAsync(_dataStore, resultInformation, AppCoreResources.UpdateNotificationLocale);
            return resultInformation;
        }

        internal async Task SyncDefiendProfileIconAsync(CommonDataStore dataStore, IDefinedProfileIconService iconService)
        {
            IList<IDefinedProfileIcon> definedProfileIcons = await dataStore.GetDefinedProfileIconListAsync();
            foreach (var definedProfileIcon in definedProfileIcons)
            {
                await iconService.SyncAndRegisterDefinedProfileIconAsync(definedProfileIcon);
            }


            // Caching and garbage deletion run only after every icon in the list has been synced
            // and registered.
            await iconService.CacheRegisteredDefinedProfileIconFileAsyncIfNeeded(true);
            await iconService.DeleteGarbageDefinedProfileIconFilesAsync();
        }

        internal async Task ApplyPollingPeriodAsync(int period)
        {
            await DependencyManager.Instance.Container.Resolve<IPollingPeriodSettings>().SetPollingPeriodAsync(period);
        }

        /// <summary>
        /// Same steps as ShowUpdateNotificationIfNeededAsync, but with this worker's data store and
        /// the resource locale.
        /// </summary>
        internal virtual async Task ShowNotifyUpdateNotification(IUpdateInformation information)
        {
            if (information == null)
            {
                return;
            }
            var notification = information.Notifications.FirstOrDefault();
            var settings = await _dataStore.GetNotifyUpdateSettingAsync();

            if ((notification == null) || (settings == null))
            {
                return;
            }

            if (notification.GetNotifyCondition(settings).ShouldShowUpdateInformationNotification())
            {
                var platformNotificationService = DependencyManager.Instance.Container.Resolve<Core.Notification.IPlatformNotificationService>();
                var htmlUtil = DependencyManager.Instance.Container.Resolve<IHtmlUtil>();
                var message = AppCoreResources.UpdateNotificationLocale == "Jp" ? notification.MessageJp : notification.MessageEn;
                                
                var builder = new Core.Notification.NotificationContainerBuilder(Core.Notification.NotificationType.UpdateNotify)
                    .Title(htmlUtil.ConvertHtmlToPlainText(message))
                    .SubInfo(notification.Url)
                    .AutoCancel(true)
                    .IsNotErasable(notification.KeepNotifying)
                    .Priority(Core.Notification.NotificationPriority.High);

                platformNotificationService.Show(builder.Build());
                
                IUpdateNotificationSettingsContainer settingsContainer = new UpdateNotificationSettingsContainerBuilder()
                    .IsNotifiedByNotification(true)
                    .Build();
                await _dataStore.CreateNotifyUpdateSettingAsync(settingsContainer);
            }
        }

        /// <summary>
        /// True when any field of the first notification, or the information time, differs. A
        /// missing side compares as null: before Id 5 against no current notification gives 5 !=
        /// null, so true; both missing gives false.
        /// </summary>
        internal virtual bool NeedsClearDoNotDisplayDialogFromNextTime(IUpdateInformation beforeInfo, IUpdateInformation currentInfo)
        {
            var before = beforeInfo?.Notifications.FirstOrDefault();
            var current = currentInfo?.Notifications.FirstOrDefault();
            return
                (before?.Id != current?.Id)
                || (before?.VersionCode != current?.VersionCode)
                || (before?.Severity != current?.Severity)
                || (before?.MessageJp != current?.MessageJp)
                || (before?.MessageEn != current?.MessageEn)
                || (before?.Url != current?.Url)
                || (beforeInfo?.GetTimeInMilliseconds() != currentInfo?.GetTimeInMilliseconds());
        }

        /// <summary>
        /// Narrower than the check above: only severity or message text changes reset the notified
        /// and OK flags, so a new URL or Id clears only the do-not-display choice.
        /// </summary>
        internal virtual bool NeedsClearIsNotifiedAndIsOkButtonPressed(IUpdateInformation beforeInfo, IUpdateInformation currentInfo)
        {
            var before = beforeInfo?.Notifications.FirstOrDefault();
            var current = currentInfo?.Notifications.FirstOrDefault();
            return
                (before?.Severity != current?.Severity)
                || (before?.MessageJp != current?.MessageJp)
                || (before?.MessageEn != current?.MessageEn);
        }
    }
}

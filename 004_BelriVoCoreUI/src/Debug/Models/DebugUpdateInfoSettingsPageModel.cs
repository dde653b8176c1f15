/*
 * Backs a debug screen for update notification settings. Initialize keeps the data store and, on a
 * background task, loads the saved test switch and base URL into the reactive properties, then
 * fills in the device model hash and the app version code. SaveData, also on a background task,
 * writes the current switch and URL back, runs an update notification worker right away and
 * schedules the next alarm from the delay it returns. Initialize must run before SaveData, which
 * uses the stored data store.
 */
using System;
using Prism.Navigation;
using System.Threading.Tasks;
using Prism.Mvvm;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using BelriVo.Core.DataStore;
using System.Reactive.Disposables;
using BelriVo.Core.Common.DataStore;
using BelriVo.Core.Common.UpdateNotification;
using Unity;
using BelriVo.Core.UI.UpdateNotification;
using BelriVo.Core.Dependency;
using System.Threading;
using BelriVo.Core.Common.UpdateNotification.Utility;

namespace BelriVo.Core.UI.Debug.Models
{
    public class DebugUpdateInfoSettingsPageModel : IDebugUpdateInfoSettingsPageModel, IDisposable
    {
        private const string LogTag = nameof(DebugUpdateInfoSettingsPageModel);
        private CommonDataStore _commonDataStore { get; set; }
        /// <summary>
        /// Holds false, and BaseURL an empty string, until the loaded values arrive from the
        /// background task.
        /// </summary>
        public ReactiveProperty<bool> IsEnabled { get; } = new ReactiveProperty<bool>(false);

        public ReactiveProperty<string> BaseURL { get; } = new ReactiveProperty<string>("");

        public ReactiveProperty<string> HashCodeOfDeviceName { get; } = new ReactiveProperty<string>();

        public ReactiveProperty<string> VersionCodeOfApp { get; } = new ReactiveProperty<string>();

        public void Initialize(CommonDataStore dataStore, NavigationParameters param)
        {
            _commonDataStore = dataStore;

            // The returned task is discarded, so a failure inside it does not reach the caller.
            _ = Task.Run(async () =>
            {
                await GetDataFromDataStoreAsync();
                GetHashCodeOfDeviceName();
                GetVersionCodeOfApp();
            });
        }

        public void SaveData()
        {
            _ = Task.Run(async () =>
            {
                IUpdateNotificationSettingsContainer notifyUpdate = new UpdateNotificationSettingsContainerBuilder()
                    .IsUsedTestingSetting(IsEnabled.Value)
                    .CommonUrl(BaseURL.Value)
                    .Build();

                // The settings are saved before the worker is created, and the alarm is set only
                // after the worker's request finishes.
                await _commonDataStore.CreateNotifyUpdateSettingAsync(notifyUpdate);

                var updateNotificationWorker = new UpdateNotificationWorker();
                await updateNotificationWorker.InitializeAsync();

                // A default token means this request cannot be canceled from here.
                var result = await updateNotificationWorker.RequestInfomationsAsync(default(CancellationToken));

                DependencyManager.Instance.Container.Resolve<IUpdateNotificationServiceDelegate>()
                    .SetNextUpdateNotificationAlarm(result.NextFetchDelay);
            });
        }

        private async Task GetDataFromDataStoreAsync()
        {
            var notifyUpdate = await _commonDataStore.GetNotifyUpdateSettingAsync();

            BaseURL.Value = notifyUpdate.CommonUrl;
            IsEnabled.Value = notifyUpdate.IsUsedTestingSetting;
        }

        public void GetHashCodeOfDeviceName()
        {
            HashCodeOfDeviceName.Value = new UpdateNotificationUtility().GetModelHashValue();
        }

        public void GetVersionCodeOfApp()
        {
            VersionCodeOfApp.Value = new UpdateNotificationUtility().GetVersionCode();
        }

        CompositeDisposable _disposable { get; } = new CompositeDisposable();

        public void Dispose()
        {
            _disposable.Dispose();
        }
    }
}

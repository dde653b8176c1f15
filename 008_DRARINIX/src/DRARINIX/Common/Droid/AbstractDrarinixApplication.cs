using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Webkit;
using BelriVo.Core.Dependency;
using DRARINIX.Backup;
using DRARINIX.Common.Droid.Backup;
using DRARINIX.Common.Droid.Common.Account;
using DRARINIX.Common.Droid.Debug.Utility;
using DRARINIX.Common.Droid.Dependency;
using DRARINIX.Common.Droid.FastLaunch;
using DRARINIX.Common.Droid.ImapProvisioning;
using DRARINIX.Common.Droid.InAppBackup;
using DRARINIX.Common.Droid.Notification;
using DRARINIX.Common.Droid.Protocol;
using DRARINIX.Common.Droid.Provisioning;
using DRARINIX.Common.Droid.SideMenu;
using DRARINIX.Common.Droid.UpdateNotification;
using DRARINIX.Common.Droid.Utility;
using DRARINIX.Common.Droid.Utility.FolderValidator;
using DRARINIX.Common.Protocol.Imap4;
using DRARINIX.Debug.Utility;
using DRARINIX.Dependency;
using DRARINIX.Debug;
using DRARINIX.ImapProvisioning;
using DRARINIX.MImap.Droid.Secure;
using DRARINIX.Filter;
using DRARINIX.InAppBackup;
using DRARINIX.Notification;
using DRARINIX.Provisioning;
using DRARINIX.Settings;
using DRARINIX.Utility;
using DRARINIX.OAuth2;
using System;
using System.Collections.Generic;
using Unity;
using System.Threading.Tasks;
using Java.Lang.Reflect;
using Java.Lang;
using AndroidX.Work;
using DRARINIX.Common.Droid.InAppBackup;
using DRARINIX.MImap.Droid;
using DRARINIX.Utility;
using DRARINIX.InAppBackup;
using DRARINIX.Common.Protocol.Imap4;
using DRARINIX.Common.Droid.Protocol;
using DRARINIX.Common.Droid.Utility;
using DRARINIX.Settings;
using DRARINIX.InAppBackup;
using DRARINIX.Common.Droid.Settings;
using DRARINIX.Common.Droid.Provisioning;
using DRARINIX.OAuth2;
using DRARINIX.Common.Droid.Notification;
using DRARINIX.Debug.Utility;
using DRARINIX.ImapProvisioning;
using DRARINIX.Permissions;
using DRARINIX.Dependency;
using DRARINIX.Notification;
using DRARINIX.Common.Droid.Permissions;
using DRARINIX.Backup;


namespace DRARINIX.Common.Droid
{
    /// <summary>
    /// KDDI固有のAndroid.ApplicationFrameworkオブジェクト
    /// </summary>
    public abstract class AbstractDrarinixApplication : BelriVo.Core.Droid.BelriVoCoreApplication
    {
        private static readonly string LogTag = "AbstractDrarinixApplication";

        public AbstractDrarinixApplication(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// オブジェクトグラフをビルドするためのDIコンテナを構築する
        /// （コンストラクタの処理の一部）
        /// データストア関連のオブジェクトグラフの設定追加を行います。
        /// </summary>
        protected override void RegisterCoreDataDependencies(UnityContainer container)
        {
            // The base registrations run first so the account recoverer below can take over any
            // core default for IAccountRecoverer.
            base.RegisterCoreDataDependencies(container);

            BelriVo.Core.Droid.Logger_Android loger = new BelriVo.Core.Droid.Logger_Android();
            container.RegisterSingletonInstance<BelriVo.Core.Data.Models.IAccountRecoverer>(new DrarinixAccountRecovererAndroid(this, loger));
        }

        /// <summary>
        /// オブジェクトグラフをビルドするためのDIコンテナを構築する
        /// アプリケーションのメインページ解放時に呼ばれる
        /// KDDI固有のDIを設定する
        /// </summary>
        protected override void RegisterDependencies(BelriVo.Core.Dependency.DependencyManager manager)
        {
            // Base dependencies are registered first; every registration below is added after them
            // and can take over a core default for the same interface.
            base.RegisterDependencies(manager);

            // RegisterSingletonInstance shares one object for the whole process, while
            // RegisterType builds a new instance on each resolve; keep that split when moving
            // entries.
            manager.Container.RegisterSingletonInstance<BelriVo.Core.IMailerCore>(new MailerCore_Android());
            manager.Container.RegisterSingletonInstance<BelriVo.Core.UI.Utility.IUriActionFactory>(new DrarinixUriActionFactory());
            manager.Container.RegisterType<BelriVo.Core.Protocol.IPlatformMImapService, BelriVo.Core.Droid.MImapService_Android>();
            manager.Container.RegisterType<IVMessageObserver, VMessageObserver_Android>();
            manager.Container.RegisterType<IVMessagePathChecker, VMessagePathChecker_Android>();
            manager.Container.RegisterType<IVMessageSizeChecker, VMessageSizeChecker_Android>();
            manager.Container.RegisterType<IMimapSettingService, MimapSettingService_Android>();
            manager.Container.RegisterSingletonInstance<IMediaScannerService>(new MediaScannerService_Android());
            manager.Container.RegisterType<ISettingData, SettingData_Android>();
            manager.Container.RegisterSingletonInstance<BelriVo.Core.Protocol.MImapTcpClientFactory>(new MImapTcpClientFactory_Anroid());

            // The notification service is wrapped in a factory lambda, so
            // DrarinixNotificationService is only built when the wrapper asks for it, not during
            // registration.
            manager.Container.RegisterSingletonInstance<BelriVo.Core.Notification.IPlatformNotificationService>(
                new BelriVo.Core.Droid.Notification.NotificationServiceWrapper(
                    () => new DrarinixNotificationService(this)));

            manager.Container.RegisterSingletonInstance<BelriVo.Core.UI.UpdateNotification.IUpdateNotificationServiceDelegate>(
                new UpdateNotificationServiceDelegate());

            // The production server configuration is bound here; AndroidServerConfigurationUtil
            // and ServerConfigurationFactory resolve against whatever ServerConfiguration is
            // registered.
            manager.Container.RegisterSingletonInstance<ServerConfiguration>(new ProductionServerConfiguration());
            manager.Container.RegisterType<IServerConfigurationUtil, AndroidServerConfigurationUtil>();
            manager.Container.RegisterType<BelriVo.Core.Protocol.IProtocolTaskUtil, BelriVo.Core.Protocol.DrarinixProtocolTaskUtil>();

            manager.Container.RegisterSingletonInstance<IApplicationStarter>(new ApplicationStarter_Android(this));
            manager.Container.RegisterSingletonInstance<IDebugUpdateMessageWorkerStarter>(new DebugUpdateMessageWorkerStarter());
            manager.Container.RegisterSingletonInstance<IServerConfigurationFactory>(
                new ServerConfigurationFactory());

            manager.Container.RegisterSingletonInstance<IIndividualNotificationService>(new IndividualNotificationServiceWrapper(this));

            // The folder notification service is built with null as its second argument, so it
            // must cope without that collaborator.
            manager.Container.RegisterSingletonInstance<BelriVo.Core.Common.Notification.IFolderNotificationService>(
                new DrarinixFolderNotificationService_Android(this, null));

            manager.Container.RegisterSingletonInstance<IDrarinixIgnoringBatteryOptimizations>(new DrarinixIgnoringBatteryOptimizations_Android());

            // FolderValidator
            manager.Container.RegisterSingletonInstance<BelriVo.Core.Common.Utility.FolderValidator.IFolderValidatorFactory>(
                new DrarinixFolderValidatorFactory());

            manager.Container.RegisterType<BelriVo.Core.Common.Settings.IIgnoringBatteryOptimizations, IgnoringBatteryOptimizations_Android>();

            manager.Container.RegisterSingletonInstance<IExportMessageSizeResultSender>(
                new GetExportMessageSizeActionResultSender()
            );

            // IDebugSimInformationUtil
            manager.Container.RegisterSingletonInstance<IDebugSimInformationUtil>(new DebugSimInformationUtil(this));

            // SimInfomationUtil
            // for Android utility
            BelriVo.Core.Common.Utility.IDeviceInformationUtil androidAdapter =
                new BelriVo.Core.Droid.Utility.DeviceInformationUtil_Android(this);

            manager.Container.RegisterSingletonInstance<BelriVo.Core.Common.Utility.IDeviceInformationUtil>(
                new DrarinixDeviceInformationUtil(androidAdapter));
#if DEBUG
            // Debug builds: the SIM values set on the debug SIM page take precedence.
            manager.Container.RegisterSingletonInstance<BelriVo.Core.Common.Utility.IDeviceInformationUtil>(
                new DebugDrarinixDeviceInformationUtil(manager.Container.Resolve<BelriVo.Core.Common.Utility.IDeviceInformationUtil>()));
#endif

            manager.Container.RegisterSingletonInstance<ISmsPermissionUtil>(
                new SmsPermissionUtil(this));

            // Backup and restore actions are transient, but the subjects and the state manager are
            // single instances so that every action and screen sees the same events and state.
            manager.Container.RegisterType<IInAppBackupAction, InAppBackupAction>();
            manager.Container.RegisterType<IInAppRestoreAction, InAppRestoreAction>();
            manager.Container.RegisterSingletonInstance<IBackupRestoreResultSubject>(new BackupRestoreResultSubject_Android());
            manager.Container.RegisterSingletonInstance<IBackupRestoreEventSubject>(new BackupRestoreEventSubject());
            manager.Container.RegisterSingletonInstance<IBackupRestoreServiceSubject>(new BackupRestoreServiceSubject());
            manager.Container.RegisterSingletonInstance<IBackupRequestSubject>(new BackupRequestSubject());
            manager.Container.RegisterSingletonInstance<IInAppBackupRestoreStateManager>(new InAppBackupRestoreStateManager());
            manager.Container.RegisterType<IBackupRestoreSplash, BackupRestoreSplash_Android>();
            manager.Container.RegisterType<IExternalStorageAction, ExternalStorageAction_Android>();
            manager.Container.RegisterType<IExternalStorageManager, ExternalStorageManager_Android>();

            // OAuth2
            manager.Container.RegisterSingletonInstance<BelriVo.Core.Common.OAuth2.OAuth2ClientFactoryContainer>(
                new BelriVo.Core.Common.OAuth2.OAuth2ClientFactoryContainer(GetOAuth2ClientFactories())
            );

            manager.Container.RegisterSingletonInstance<IAddressPortability>(
#if DEBUG
                new AddressPortability(new DebugAddressPortabilitySetting(this))
#else
                new AddressPortability(new AddressPortabilitySetting())
#endif
            );

            manager.Container.RegisterType<BelriVo.Core.Common.Protocol.Imap4.Interfaces.IPollingPeriodSettings, PollingPeriodSettingsImp>();

            manager.Container.RegisterType<IMobileDataSetting, DrarinixMobileDataSetting>();
            manager.Container.RegisterType<INotificationPermissionExplanation, NotificationPermissionExplanation>();
            manager.Container.RegisterType<INotificationPermissionAlertDialog, NotificationPermissionAlertDialog>();

            // This runs last, so its registrations come after all of the ones above for the same
            // interfaces.
            DrarinixDependencies.InjectDrarinixDependencies(manager);
        }

        /// <summary>
        /// onCreate時に、アプリケーションで生成した後にworkerを起動する
        /// </summary>
        protected override void OnCreateInternal()
        {
            BelriVo.Core.Logging.PerformanceLogger.LogR("AbstractDrarinixApplication#OnCreateInternal() [start]");
            // Base initialisation must finish before Synapse and the WebView setup below run.
            base.OnCreateInternal();
            // 初回起動完了フラグがTrueの場合
            if (BelriVo.Core.Droid.ApplicationExtension.NeedInitApp(this))
            {
                // Synapseの初期化処理
                SynapseInitializer.Init(this);

                // リソース出力IDのビルドヒント対策として、出力IDを参照しておく
                TriggerResource();
            }
            // android9プロセス名チェック対応
            if ((int)Build.VERSION.SdkInt >= 28 && !ProcessName.Equals(PackageName))
            {
                // The method is reached through Java reflection and called statically with a null
                // target. It must run before any WebView is created in this process.
                var webViewClass = Class.FromType(typeof(WebView));
                var setDataDirectorySuffix = webViewClass.GetMethod("setDataDirectorySuffix", Class.FromType(typeof(Java.Lang.String)));
                setDataDirectorySuffix.Invoke(null, new Java.Lang.String(ProcessName));
            }
            BelriVo.Core.Logging.PerformanceLogger.LogR("AbstractDrarinixApplication#OnCreateInternal() [end]");
        }

        /// <summary>
        /// The account event subscription is set up before the default filters are created, so
        /// account changes that follow also rebuild the multi-account filters.
        /// </summary>
        public override async Task CreateDefaultFiltersAsync()
        {
            var accountMessagingCenter = new BelriVo.Core.AccountMessagingCenter();
            accountMessagingCenter.Subscribe(HandleAccountEvent);
            var task = new DRARINIX.Filter.DrarinixFilterTask();
            await task.CreateDefaultFiltersAsync();
        }

        /// <summary>
        /// Only adding, deleting or recovering an account rebuilds the multi-account filters; any
        /// other event type is ignored.
        /// </summary>
        public void HandleAccountEvent(BelriVo.Core.AccountEventValues e)
        {
            switch (e.Type)
            {
                case BelriVo.Core.AccountEventType.AddAccount:
                case BelriVo.Core.AccountEventType.DeleteAccount:
                case BelriVo.Core.AccountEventType.RecoverDefaultAccount:
                    // Fire-and-forget: the rebuild runs on the thread pool, and any exception it
                    // throws is not seen by the caller.
                    Task.Run(async () =>
                    {
                        var task = new DrarinixFilterTask();
                        await task.CreateOrDeleteMultiAccountFiltersAsync();
                    });
                    break;
            }
        }
        protected override void StartBackgroundServices()
        {
            base.StartBackgroundServices();

            // Startup work runs off the calling thread; the update notification is shown before
            // the daily update message is scheduled.
            Task.Run(async () =>
            {
                await ShowUpdateNotificationAsync();
                await GetUpdateMessageService().ScheduleDailyUpdateMessage();
                // AndroidVer = Andoird9->Android7.1じゃないとき実行しない
                if ((int)Build.VERSION.SdkInt <= 28)
                {
                    var fastLaunchHelper = new RegularProcessWakerHelper();
                    var regularProcessWaker = new RegularProcessWaker(fastLaunchHelper);
                    regularProcessWaker.ResetScheduleIfNeeded();
                }
            });
        }

        /// <summary>
        /// The notify-update setting is read before the worker starts.
        /// </summary>
        public async virtual Task ShowUpdateNotificationAsync()
        {
            // update notification setting
            await new BelriVo.Core.DataStore.CommonDataStore().GetNotifyUpdateSettingAsync();
            // アップデートお知らせ通知更新
            BelriVo.Core.Droid.UpdateNotification.CoreUpdateNotificationWorker.Start(global::Android.App.Application.Context);
        }

        /// <summary>
        /// リソース出力IDのビルドヒント対策
        /// ILinkerがリンク対象から除外しないように、あえて出力IDを参照しておく
        /// </summary>
        private static void TriggerResource()
        {
            // This variable is never read; the reference is only there so the linker keeps the
            // resource ID.
            var resourceId = BelriVo.Core.Droid.Resource.String.ApplicationName;
        }

        /// <summary>
        /// KDDI固有のオンライン認可クライアント生成用ファクトリーを生成する
        /// </summary>
        protected virtual Dictionary<string, BelriVo.Core.Common.OAuth2.IOAuth2ClientFactory> GetOAuth2ClientFactories()
        {
            var factories = new Dictionary<string, BelriVo.Core.Common.OAuth2.IOAuth2ClientFactory>();
            // The dictionary key is the name callers use to look up the Google Drive factory, and
            // the redirect URI has to match the app's registered OAuth redirect scheme.
            factories.Add("google_drive", new GoogleDriveOAuth2ClientFactory(clientId: "<GOOGLE_OAUTH_CLIENT_ID>", redirectUrl: "com.drarinix.android.auemail:/oauth2redirect"));

            return factories;
        }

        protected abstract IMessageUpdateService GetUpdateMessageService();
    }
}

using DRARINIX.Common.Droid;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using BelriVo.Core.Logging;
using BelriVo.Core.UI;
using DRARINIX.GooglePlay.Utility;
using System;
using System.Collections.Generic;
using Android.App;
using DRARINIX.Common.Droid.Backup;

namespace DRARINIX.GooglePlay
{
    /// <summary>
    /// This class is for Xamarin Forms
    /// </summary>
    [Activity(
        Name="com.drarinix.android.aumail.MainActivity",
        Theme = "@style/MyTheme.Main",
        MainLauncher = true,
        LaunchMode = LaunchMode.SingleTop,
        DirectBootAware= true,
        ConfigurationChanges = ConfigChanges.ScreenLayout | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.SmallestScreenSize,
        Exported = true)]
    [IntentFilter(
        new[] { Android.Content.Intent.ActionView, "com.drarinix.android.aumail.provisioning_from_external" },
        Categories = new[] { Android.Content.Intent.CategoryDefault, Android.Content.Intent.CategoryBrowsable },
        DataScheme = "aumailapp",
        DataHost = "au-mail"
    )]
    public class MainActivity : Common.Droid.MainActivity, IMessageDialog
    {
        private WeakReference<IMessageDialog> _selfRef;

        // True from OnCreate until the first OnResume that gets past the restriction check; it is
        // read only while the in-app backup state is Executing.
        private bool _shouldCheckInAppBackupState;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            PerformanceLogger.LogR("MainActivity#OnCreate() [start]");

            base.OnCreate(savedInstanceState);
            _shouldCheckInAppBackupState = true;

            DrarinixOperationRestrictManager.Subscribe(HandleOperationManagerEvent);
            PerformanceLogger.LogR("MainActivity#OnCreate() [end]");
        }

        protected override BelriVo.Core.UI.App NewApp()
        {
            // Passing this activity lets the initializer build the provisioning service around it.
            return new Common.Droid.App(new AndroidInitializer(this));
        }

        protected override void OnResume()
        {
            base.OnResume();

            if (ShouldRestrictDisplayAppScreen())
            {
                ShowAlertMessageDialog(DRARINIX.Resources.DrarinixResources.DataMigrationCannotLaunch);
                return;
            }

            // Cleared only after the check passes, so a blocked resume leaves it true and later
            // resumes stay blocked while the backup runs.
            _shouldCheckInAppBackupState = false;

            _selfRef = new WeakReference<IMessageDialog>(this);
            BackupSizeOverReceiver.CallbackRefs.Add(_selfRef);
            new BackupSizeCheckAction().StartBackupSizeCheck(new BackupSizeCheckContextWrapper(this));
        }

        /// <summary>
        /// アプリ起動しても、アプリ画面を表示しないかを判断する
        /// </summary>
        /// <returns>true: 表示しない/false: 表示する</returns>
        private bool ShouldRestrictDisplayAppScreen()
        {
            /**
             * 引き継ぎ中もアプリ内バックアップ可能にするため、
             * DrarinixOperationRestrictManager.OperationRestrictState では表示可否を判定しない。
             * InAppBackupState==Startedの場合のみ、表示したらfalseにして表示する。
             * Backup.aarを更新できないので、ここで対応
             * */
            switch (DrarinixOperationRestrictManager.InAppBackupState)
            {
                // Example: created while idle and resumed once, the flag is false, so if a backup
                // then starts, Executing returns false and the screen shows. Any other backup
                // state returns false.
                case InAppBackupState.None:
                    return DrarinixOperationRestrictManager.OperationRestrictState == RestrictState.RestrictDisplayAppScreen;
                case InAppBackupState.Executing:
                    return _shouldCheckInAppBackupState;
            }
            return false;
        }

        protected override void NavigateToMainPage()
        {
            // A null or empty route means no startup problem, so the normal main page opens.
            var errorPage = new AppStartupCheck(ApplicationContext).ErrorPage;
            if (string.IsNullOrEmpty(errorPage))
            {
                base.NavigateToMainPage();
                return;
            }

            FormsApp.Navigation.NavigateAsync(errorPage);
        }

        protected override void OnPause()
        {
            // Removes the reference most recently stored by OnResume.
            BackupSizeOverReceiver.CallbackRefs.Remove(_selfRef);
            base.OnPause();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Unsubscribing here pairs with the subscription in OnCreate, so the static manager
            // drops the handler once the activity is destroyed.
            DrarinixOperationRestrictManager.Unsubscribe(HandleOperationManagerEvent);
        }

        protected override void InitializeXamarinForms(Bundle savedInstanceState)
        {
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            base.InitializeXamarinForms(savedInstanceState);
        }

        /// <summary>
        /// 運用規制状況に応じたイベントハンドラ
        /// </summary>
        /// <param name="state">運用規制状況</param>
        private void HandleOperationManagerEvent(RestrictState state)
        {
            // 通常はスルー、利用規制なら終了する。その他は無視。
            switch (state)
            {
                case RestrictState.None:
                    break;
                case RestrictState.RestrictDisplayAppScreen:
                    RunOnUiThread(()=> {
                        // The backup state is read when the posted action runs, not when the event
                        // arrives, and an executing in-app backup keeps the activity open.
                        if (DrarinixOperationRestrictManager.InAppBackupState != InAppBackupState.Executing)
                        {
                            Finish();
                        }
                    });
                    break;
            }
        }

        public void ShowAlertMessageDialog(string message)
        {
            DuringMigrationAlertMessageDialogFragment.ShowMessageDialog(FragmentManager, message);
        }
    }
}

/*
 * Abstract base for the app's main activity. On create it may clear the stored external-storage
 * URI and the Google Drive OAuth2 account, may show the release-note dialog, and hooks an
 * unhandled-exception handler that it removes on destroy. After the base start-up it cancels stale
 * backup notifications. After the base intent handling it starts provisioning when the intent
 * carries the restore-mail-account flag. Window focus changes are forwarded to Forms through
 * MessagingCenter.
 */
using Android.Util;
using BelriVo.Core.Droid;
using BelriVo.Core.Droid.Extensions;
using BelriVo.Core.Droid.Utility;
using DRARINIX.InAppBackup;
using BelriVo.Core.Logging;
using DRARINIX.OAuth2;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Unity;
using BelriVo.Core.Dependency;
using BelriVo.Core.Notification;
using Android.OS;
using DRARINIX.Common.Config;
using DRARINIX.Common.Droid.ReleaseNote;
using DRARINIX.Common.Droid.Utility;

namespace DRARINIX.Common.Droid
{
    public abstract class MainActivity : CoreMainActivity, IMessageDialog
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The reset happens only when the app screen is not restricted and no in-app backup is
            // executing, so a running backup keeps its storage location and credentials.
            if (DrarinixOperationRestrictManager.OperationRestrictState != DRARINIX.RestrictState.RestrictDisplayAppScreen
                && DrarinixOperationRestrictManager.InAppBackupState != InAppBackupState.Executing)
            {
                ExternalStorageManager.RemoveUri();

                // クラウドバックアップの認証情報を削除することにより、次回保存時に認証ブラウザが表示され状態を初期化する
                OAuth2AccountStore.Remove("google_drive");
            }

            if (new DrarinixApplicationConfiguration().IsEnableShowReleaseNote)
            {
                ReleaseNoteDialogFragment.ShowReleaseNoteDialog(FragmentManager);
            }

            Window.SetBackgroundDrawableResource(Resource.Color.colorWindowBackground);

            // Subscribed once per activity instance. The matching unsubscribe in OnDestroy stops
            // the AppDomain event from holding a destroyed activity.
            AppDomain.CurrentDomain.UnhandledException += HandleUnhandledException;
        }

        protected override void OnDestroy()
        {
            AppDomain.CurrentDomain.UnhandledException -= HandleUnhandledException;
            base.OnDestroy();
        }

        private void HandleUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var exception = e.ExceptionObject;
            // A full-database exception gets the storage-full handling first, and then still goes
            // to the native handler like every other exception.
            if (exception is BelriVo.Core.Data.Models.DatabaseFullStorageException)
            {
                var handler = new FullStorageHandler(this);
                handler.HandleFullStorage();
            }

            var nativeExceptionHandler = new NativeExceptionHandler();
            nativeExceptionHandler.HandleException(e);
        }

        protected override void OnCreateInternal()
        {
            base.OnCreateInternal();

            // SDK levels above 28, that is Android 10 and later, also have the save-error
            // notification cleared here.
            if ((int)Build.VERSION.SdkInt > 28)
            {
                // save error通知が消えないので、画面表示してから手動で消す。
                CancelNotification(NotificationType.MailToBackupSaveError);
            }

            // restore error通知はバックグランドで消すので、画面表示でも消す。
            CancelNotification(NotificationType.MailToBackupRestoreError);
            CancelNotification(NotificationType.MailToBackupRestoreOver2GbError);
        }

        private void CancelNotification(NotificationType notificationType)
        {
            // Notifications are identified by type through the builder, so each call cancels the
            // notification of that type.
            IPlatformNotificationService platformNotificationService = DependencyManager.Instance.Container.Resolve<IPlatformNotificationService>();
            NotificationContainerBuilder notificationContainerBuilder = new NotificationContainerBuilder(notificationType);
            platformNotificationService.Cancel(notificationContainerBuilder.Build());
        }

        protected override BelriVo.Core.UI.App NewApp()
        {
            return new App(new AndroidInitializer(this));
        }

        protected override void InitializeLayoutResources()
        {
            // オーバーライド
            FormsAppCompatActivity.TabLayoutResource = Resource.Layout.drarinix_tabbar;
            FormsAppCompatActivity.ToolbarResource = Resource.Layout.drarinix_toolbar;
        }

        public override void OnWindowFocusChanged(bool hasFocus)
        {
            base.OnWindowFocusChanged(hasFocus);

            // Application.Current is the sender and hasFocus is a bool, so subscribers must
            // register on that sender type with a bool argument to receive it.
            MessagingCenter.Send(Xamarin.Forms.Application.Current, "OnWindowFocusChanged", hasFocus);
        }

        public void ShowMessageDialog(string message)
        {
            MessageDialogFragment.ShowMessageDialog(FragmentManager, message);
        }

        protected override async Task LoadIntentActionAsync(BelriVo.Core.UI.App app, Android.Content.Intent intent, bool launched)
        {
            await base.LoadIntentActionAsync(app, intent, launched);

            // Checked after the base has processed the intent; a null intent skips provisioning.
            if (intent != null && intent.GetRestoreMailAccountFlag())
            {
                var mimapSettingService = DependencyManager.Instance.Container.Resolve<DRARINIX.Provisioning.IMimapSettingService>();

                mimapSettingService.StartProvSetting();
            }
        }
    }
}

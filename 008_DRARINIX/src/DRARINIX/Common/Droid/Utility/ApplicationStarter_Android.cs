/*
 * Restarts the app on Android. Above Pie it shows a high-priority restart notification and closes
 * the app, so the user has to relaunch it. On older versions it finds the launcher activity, sets
 * a one-shot wake-up alarm that opens it 200 ms later, and closes the app only if the alarm was
 * set. The package manager wrapper and alarm manager are internal nullable fields filled by the
 * constructor, and SetRebootAlarm is virtual, so these steps can be replaced.
 */
using Android.App;
using Android.Content;
using Android.OS;
using BelriVo.Core;
using BelriVo.Core.Droid.Content;
using BelriVo.Core.Droid.Notification;
using BelriVo.Core.Logging;
using BelriVo.Core.Utility;
using DRARINIX.Models;
using DRARINIX.Utility;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.Utility;
using DRARINIX.Resources;
using BelriVo.Core.Notification;
using Unity;

namespace DRARINIX.Common.Droid.Utility
{
    public class ApplicationStarter_Android : IApplicationStarter
    {
        /// <summary>
        /// コンテキスト
        /// </summary>
        internal Context _context;

        /// <summary>
        /// パッケージマネージャ
        /// </summary>
        internal IPackageManagerWrapper? _packageManager;

        /// <summary>
        /// アラームマネージャー
        /// </summary>
        internal AlarmManager? _alarmManager;

        /// <summary>
        /// 対象ディレイ
        /// </summary>
        private readonly long DELAY_REBOOT_TIME = 200;

        // ログのタグ
        private readonly string LOG_TAG = "ApplicationStarter_Android";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="context">コンテキスト</param>
        public ApplicationStarter_Android(Context context)
        {
            // The application context is stored instead of the given one, so the alarm and pending
            // intent are not tied to an activity.
            _context = context.ApplicationContext;
            _packageManager = new PackageManagerWrapper(_context.PackageManager);
            _alarmManager = (AlarmManager)_context.GetSystemService(Context.AlarmService);
        }
        
        /// <summary>
        /// アプリケーションを再起動する
        /// </summary>
        /// <returns></returns>
        public void RebootApplication()
        {
            // Android 10以上は直接起動できないため、再起動を促す通知を表示する。
            // Applicationの生成タイミングが端末導入後、最初に動作するアプリケーションと判断された場合でもAndroid 10以上は通知を表示する必要がある。
            if (Build.VERSION.SdkInt > BuildVersionCodes.P)
            {
                var notificationBuilder = new NotificationContainerBuilder(NotificationType.RestartApp)
                    .Account(null)
                    .Priority(BelriVo.Core.Notification.NotificationPriority.High)
                    .Title(DrarinixResources.RestartAppNotificationTitle)
                    .Content(DrarinixResources.RestartAppNotificationContent);

                var manager = DependencyManager.Instance.Container.Resolve<IPlatformNotificationService>();
                manager.Show(notificationBuilder.Build());

                // The app closes right after the notification is posted, and on this path nothing
                // reopens it automatically.
                DependencyManager.Instance.Container.Resolve<IApplicationCloser>().CloseApplication(closeMainWindow: true);
                return;
            }

            // 起動対象のアクティビティを特定
            var mainActivityName = _packageManager?.GetMainActivityName(_context.PackageName);
            // If no main activity can be found, or the wrapper is null, no alarm is set and the
            // app stays open.
            if (mainActivityName == null)
            {
                return;
            }

            // 起動対象の特定
            var intent = new Intent();
            intent.SetClassName(_context.PackageName, mainActivityName);

            // アラームの設定
            var isDone = SetRebootAlarm(PendingIntent.GetActivity(_context, 0, intent, PendingIntentFlags.Immutable | PendingIntentFlags.OneShot));

            // アプリケーションを終了させる
            if (isDone)
            {
                // Closing only after the alarm is set means the app never shuts down without
                // something queued to reopen it.
                DependencyManager.Instance.Container.Resolve<IApplicationCloser>().CloseApplication(closeMainWindow: true);
            }
        }

        /// <summary>
        /// 起動時のアラームを設定する。
        /// </summary>
        /// <param name="pendingIntent">起動対象のインテント</param>
        /// <returns>true設定あり、false設定なし</returns>
        protected internal virtual bool SetRebootAlarm(PendingIntent? pendingIntent)
        {
            // 起動用アラームマネージャを取得する
            if (_alarmManager == null)
            {
                // Without the alarm service no restart can be queued, so false keeps the caller
                // from closing the app.
                return false;
            }

            // 起動対象のインテントが見つからない場合
            if (pendingIntent == null)
            {
                return false;
            }

            // アラームセット
            _alarmManager.Set(AlarmType.RtcWakeup, Java.Lang.JavaSystem.CurrentTimeMillis() + DELAY_REBOOT_TIME, pendingIntent);
            // Returning true tells RebootApplication an alarm is queued. The alarm fires at
            // wall-clock time plus 200 ms, for example at 1,000,200 when the current time is
            // 1,000,000 ms, and it wakes the device if it is asleep.
            return true;
        }
    }
}

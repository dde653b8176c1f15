/*
 * Handles the two boot broadcasts. On a locked boot before the user has unlocked, it shows a
 * direct-boot notification and closes the app. On a normal boot it cancels that notification and
 * then decides whether to prompt about battery optimisation. The prompt logic reads and updates
 * stored state through IDrarinixIgnoringBatteryOptimizations, and every service is resolved from
 * the Unity container in DependencyManager.
 */
using Android.App;
using Android.Content;
using AndroidX.Core.OS;
using BelriVo.Core.Notification;
using BelriVo.Core.UI.Utility;
using BelriVo.Core.Common.Settings;
using DRARINIX.Resources;
using BelriVo.Core.Dependency;
using Unity;
using DRARINIX.Settings;
using BelriVo.Core.Common.Utility;
using System;

namespace DRARINIX.Common.Droid.DirectBoot
{
    /// <summary>
    /// DirectBootAware lets the receiver get LockedBootCompleted before the user unlocks; Exported
    /// = false keeps the receiver unexported.
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = false, DirectBootAware = true)]
    [IntentFilter(new[] { Intent.ActionBootCompleted, Intent.ActionLockedBootCompleted })]
    public class BootReceiver : BroadcastReceiver
    {
        /** ログ用タグ */
        private const string LogTag = "BootReceiver";

        public override void OnReceive(Context context, Intent intent)
        {
            var action = intent.Action;
            if (action.Equals(Intent.ActionLockedBootCompleted))
            {
                // If the user is already unlocked when the locked-boot broadcast arrives, this
                // branch does nothing.
                if (!IsUserUnlocked(context)) {
                    // １回目lockedBootの場合はDirectBootの通知を出して、アプリを閉じる
                    NotificationContainerBuilder containerBuilder = new NotificationContainerBuilder(NotificationType.DirectBoot)
                        .Account(null)
                        .Priority(NotificationPriority.High) // API28以上で優先度設定が反映される
                        .Title(DrarinixResources.DirectBootNotificationTitle)
                        .Content(DrarinixResources.DirectBootNotificationContent);
                    IPlatformNotificationService platformNotification = DependencyManager.Instance.Container.Resolve<IPlatformNotificationService>();
                    platformNotification.Show(containerBuilder.Build());

                    // esmsに動作が走るのを防ぐため通知を出したらアプリを閉じる
                    IApplicationCloser applicationCloser = DependencyManager.Instance.Container.Resolve<IApplicationCloser>();
                    applicationCloser.CloseApplication(true);
                }
            }
            else if (action.Equals(Intent.ActionBootCompleted))
            {
                // 通知が出てたら削除
                NotificationContainerBuilder containerBuilder = new NotificationContainerBuilder(NotificationType.DirectBoot);
                IPlatformNotificationService platformNotification = DependencyManager.Instance.Container.Resolve<IPlatformNotificationService>();
                platformNotification.Cancel(containerBuilder.Build());

                // ここから先は、LockedBootの状態ではない
                RequestIgnoringBatteryOptimizations();
            }
        }

        /// <summary>
        /// ユーザーがアンロック済みかを判断する
        /// </summary>
        /// <param name="context"></param>
        /// <returns>アンロック済みならtrue，そうでなければfalse</returns>
        internal virtual bool IsUserUnlocked(Context context)
        {
            // UserManagerCompat reports unlocked on releases that have no direct-boot mode.
            return UserManagerCompat.IsUserUnlocked(context);
        }

        /// <summary>
        /// バッテリー制限無効化について通知なりなんなり
        /// </summary>
        internal virtual void RequestIgnoringBatteryOptimizations() {
            // Returns early if the app is already exempt, or if no internal version has ever been
            // stored (the stored value defaults to empty). When the OS version differs from the
            // stored one and the model/OS check passes, the navigation flag is cleared, the new OS
            // version saved and an outside alert shown. The notification then follows unless the
            // flag is set, so after such an OS change both the alert and the notification appear.
            IIgnoringBatteryOptimizations IgnoringBatteryOptimizations = DependencyManager.Instance.Container.Resolve<IIgnoringBatteryOptimizations>();
            if (IgnoringBatteryOptimizations.IsIgnoringBatteryOptimizations()) {
                // should do nothing
                return;
            }

            IDrarinixIgnoringBatteryOptimizations DrarinixIgnoringBatteryOptimizations = DependencyManager.Instance.Container.Resolve<IDrarinixIgnoringBatteryOptimizations>();
            if ("".Equals(DrarinixIgnoringBatteryOptimizations.GetInternalVersionLastCheckedToBatteryOptimization()))
            {
                // should do nothing
                return;
            }
            IDeviceInformationUtil DeviceInformationUtil = DependencyManager.Instance.Container.Resolve<IDeviceInformationUtil>();
            String internalOsVersion = DeviceInformationUtil.GetInternalOsVersion();
            // Empty when never stored, so on the first pass any non-empty OS version counts as
            // changed.
            String lastOsVersion = DrarinixIgnoringBatteryOptimizations.GetOsVersionLastCheckedToBatteryOptimization();
            // osがアップデートされていたら
            if (lastOsVersion != internalOsVersion && DrarinixIgnoringBatteryOptimizations.CheckModelAndOsVersionNeedToIgnoringBatteryOptimizations())
            {
                // ignoringBatteryOptimizationのダイアログページに飛んだ履歴のフラグを解除する
                DrarinixIgnoringBatteryOptimizations.SetCheckedFromNavigation(false);
                // 現時点のosVersionを保存する
                DrarinixIgnoringBatteryOptimizations.SetOsVersionLastCheckedToBatteryOptimization(internalOsVersion);
                // 締め出し注意を促すアラートを上げる
                IgnoringBatteryOptimizations.ShowIgnoringBatteryOptimizationsFromOutside();
            }

            // ダイアログページに飛んだことがある場合は、アラートを出さない
            if (!DrarinixIgnoringBatteryOptimizations.IsCheckedFromNavigation())
            {
                IgnoringBatteryOptimizations.ShowIgnoringBatteryOptimizationsNotification();
            }
        }
    }
}

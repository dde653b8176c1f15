/*
 * Android implementations for opening the storage settings and for asking the user to exempt the
 * app from battery optimization. Inside the app, ShowIgnoringBatteryOptimizations opens a
 * transparent activity that immediately launches the system exemption request. From outside, an
 * alert activity explains the request first and, once its dialog is dismissed, hands over to that
 * same request activity. A high-priority notification can also be shown, and the request activity
 * cancels it when the request returns Ok.
 */
using Android.Content;
using Android.OS;
using AndroidX.Core.Content;
using AndroidX.Core.App;
using Android.App;
using Java.Util;
using Xamarin.Forms;
using Java.Util.Concurrent;
using System;
using Android.Net;
using BelriVo.Core.Common.Extensions;
using BelriVo.Core.Common.Settings;
using BelriVo.Core.Notification;
using Unity;
using Plugin.CurrentActivity;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Common.AnalyticsService.Interfaces;

namespace BelriVo.Core.Droid.Settings
{
    public class StorageSettings_Android : IStorageSettings
    {
        public void OpenStorageSettings()
        {
            Android.Content.Context context = global::Android.App.Application.Context;
            // The intent is started from the application context, which is why NewTask is required.
            var intent = new Intent(Android.Provider.Settings.ActionInternalStorageSettings)
                .AddFlags(ActivityFlags.NewTask);
            context.StartActivity(intent);
        }
    }

    public class IgnoringBatteryOptimizations_Android : IgnoringBatteryOptimizationsBase
    {
        public override string GetIgnoringBatteryOptimizationsFromOutsideAlertTitle()
        {
            return global::Android.App.Application.Context.GetString(Resource.String.ignoring_battery_optimization_from_outside_alert_title);
        }

        public override string GetIgnoringBatteryOptimizationsFromOutsideAlertMessage()
        {
            return global::Android.App.Application.Context.GetString(Resource.String.ignoring_battery_optimization_from_outside_alert_message);
        }

        /// <summary>
        /// The notification title is the app's own label rather than a string resource.
        /// </summary>
        public override string GetIgnoringBatteryOptimizationsNotificationTitle()
        {
            return global::Android.App.Application.Context.PackageManager!.GetApplicationLabel(global::Android.App.Application.Context.ApplicationInfo!);
        }

        public override string GetIgnoringBatteryOptimizationsNotificationMessage()
        {
            return global::Android.App.Application.Context.GetString(Resource.String.ignoring_battery_optimization_notification_message);
        }

        public override bool IsIgnoringBatteryOptimizations()
        {
            var context = global::Android.App.Application.Context;
            // When no PowerManager is available, this reports the app as already exempt.
            var powerManager = context?.GetSystemService(Context.PowerService) as PowerManager;
            return powerManager is null || powerManager.IsIgnoringBatteryOptimizations(context!.PackageName);
        }

        public override void ShowIgnoringBatteryOptimizations()
        {
            // Starts only when a current activity exists; otherwise the call does nothing.
            CrossCurrentActivity.Current.Activity?.StartActivity(typeof(IgnoringBatteryOptimizationsActivity));
        }

        public override void ShowIgnoringBatteryOptimizationsFromOutside()
        {
            var context = global::Android.App.Application.Context;
            if (context is null)
            {
                return;
            }

            // NewTask is needed to start from the application context, and NoHistory keeps the
            // alert activity out of the back stack once the user leaves it.
            var intent = new Intent(context, typeof(IgnoringBatteryOptimizationsFromOutsideActivity))
                .AddFlags(ActivityFlags.NoHistory)
                .AddFlags(ActivityFlags.NewTask);
            context.StartActivity(intent);
        }

        public override void ShowIgnoringBatteryOptimizationsNotification()
        {
            // The texts come from the container-resolved instance rather than from this object, so
            // whichever implementation is registered supplies them.
            var ignoringBatteryOptimizations = DependencyManager.Instance.Container.Resolve<IIgnoringBatteryOptimizations>();
            var notificationService = DependencyManager.Instance.Container.Resolve<IPlatformNotificationService>();

            var builder = new NotificationContainerBuilder(NotificationType.IgnoringBatteryOptimizations)
               .Priority(BelriVo.Core.Notification.NotificationPriority.High)
               .Title(ignoringBatteryOptimizations.GetIgnoringBatteryOptimizationsNotificationTitle())
               .Content(ignoringBatteryOptimizations.GetIgnoringBatteryOptimizationsNotificationMessage());

            notificationService.Show(builder.Build());
        }
    }

    [Activity(Theme = "@style/TransparentTheme")]
    public class IgnoringBatteryOptimizationsActivity : Android.App.Activity
    {
        const int RequestCode = 1;

        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // When the activity is recreated with saved state, the first creation already launched
            // the request, so it is not repeated.
            if (savedInstanceState != null)
            {
                return;
            }

            var intent = new Intent();
            intent.SetAction(Android.Provider.Settings.ActionRequestIgnoreBatteryOptimizations!);
            // The data URI is "package:" followed by this app's package name, so the system asks
            // about this app only.
            intent.SetData(Android.Net.Uri.Parse("package:" + global::Android.App.Application.Context.PackageName));

            try
            {
                StartActivityForResult(intent, RequestCode);
            }
            catch (ActivityNotFoundException)
            {
                // If nothing handles the request, the flow is closed the same way as after a
                // result, and the user is then told that no app was found.
                IgnoreBatteryOptimizations().FinishActivity(true);

                Finish();

                QLMessage.Show(global::Android.App.Application.Context.Resources!.GetString(Resource.String.notification_no_app_found));
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent? data)
        {
            if (requestCode == RequestCode)
            {
                if (resultCode == Result.Ok)
                {
                    var serivce = DependencyManager.Instance.Container.Resolve<IPlatformNotificationService>();
                    // Cancel receives a fresh container of the same notification type that
                    // ShowIgnoringBatteryOptimizationsNotification shows.
                    var notification = new NotificationContainerBuilder(NotificationType.IgnoringBatteryOptimizations).Build();
                    serivce.Cancel(notification);
                }

                var action = "【click】バッテリー最適化からの除外設定";
                // The outcome is logged to analytics with a label chosen by whether the result was
                // Ok.
                var label = resultCode == Result.Ok ? "許可" : "拒否";
                DependencyManager.Instance.Container.Resolve<IAnalyticsService>().SendEvent(action, label);
            }

            // Runs for every result, even one with another request code, so the activity always
            // closes after returning.
            IgnoreBatteryOptimizations().FinishActivity(true);

            Finish();

            base.OnActivityResult(requestCode, resultCode, data);
        }

        internal IIgnoringBatteryOptimizations IgnoreBatteryOptimizations()
        {
            return DependencyManager.Instance.Container.Resolve<IIgnoringBatteryOptimizations>();
        }
    }

    /// <summary>
    /// Because the activity handles these configuration changes itself, rotation does not recreate
    /// it; a recreated instance would hit the savedInstanceState check and leave without showing
    /// the dialog.
    /// </summary>
    [Activity(Theme = "@style/TransparentTheme", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation
                 | Android.Content.PM.ConfigChanges.ScreenLayout
                 | Android.Content.PM.ConfigChanges.ScreenSize
                 | Android.Content.PM.ConfigChanges.SmallestScreenSize)]
    public class IgnoringBatteryOptimizationsFromOutsideActivity : Android.App.Activity
    {
        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (savedInstanceState != null)
            {
                return;
            }

            var ignoreBatteryOptimizations = DependencyManager.Instance.Container.Resolve<IIgnoringBatteryOptimizations>();

            var dialog = new AlertDialog.Builder(this)
                .SetIcon(global::Android.App.Application.Context.PackageManager!.GetApplicationIcon(global::Android.App.Application.Context.ApplicationInfo!))
                .SetTitle(ignoreBatteryOptimizations.GetIgnoringBatteryOptimizationsFromOutsideAlertTitle()!)
                .SetMessage(ignoreBatteryOptimizations.GetIgnoringBatteryOptimizationsFromOutsideAlertMessage()!)
                .SetNegativeButton(AppResources.OK, (sender, __) =>
                {
                    (sender as IDialogInterface)?.Cancel();
                })
                .Create();
            dialog.SetCanceledOnTouchOutside(true);
            // Any dismissal, whether by the OK button, a touch outside or back, moves on to the
            // system request activity and closes this one.
            dialog.DismissEvent += (__, args) =>
            {
                StartActivity(typeof(IgnoringBatteryOptimizationsActivity));
                Finish();
            };
            dialog.Show();
        }
    }
}

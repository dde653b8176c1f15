/*
 * Registers and exposes the app's notification channels through the Android channel API.
 * InitializeNotificationSettings creates one channel group and three channels in it.
 * GetAllSettings reads back the channels whose ids are in DefaultNotificationChannels from the
 * system NotificationManager and returns them as setting entries. OpenSettings opens the system
 * screen for one chosen channel. The channel ids are repeated string literals in the filter set
 * and in the creation code, so both must change together.
 */
using Android.App;
using BelriVo.Core.Droid.Content;
using BelriVo.Core.Notification;
using Plugin.CurrentActivity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BelriVo.Core.Droid.Notification
{
    internal class NotificationChannelStrategy_AndroidO : INotificationChannelStrategy
    {
        /// <summary>
        /// Filter for GetAllSettings: a channel created in InitializeNotificationSettings is
        /// reported only if its id is listed here.
        /// </summary>
        private static readonly ISet<string> DefaultNotificationChannels = new HashSet<string>()
        {
            "notification_channel_1",
            "notification_channel_2",
            "notification_channel_3"
        };


        private readonly IContextWrapper _context;

        public bool IsDefaultNotificationSettingAvailable => true;


        internal NotificationChannelStrategy_AndroidO(IContextWrapper context)
        {
            this._context = context;
        }

        public IList<IDefaultNotificationSetting> GetAllSettings()
        {
            var manager = (NotificationManager)this._context.GetSystemService(Android.Content.Context.NotificationService);

            // Sorting by id returns channel_1, channel_2, channel_3 in that order. Listed ids that
            // the system does not yet know are simply absent, so the result is empty before
            // InitializeNotificationSettings has run.
            return (from ch in manager.NotificationChannels
                    where DefaultNotificationChannels.Contains(ch.Id)
                    orderby ch.Id
                    select new DefaultNotificationSetting(ch.Name, ch.Id)).Cast<IDefaultNotificationSetting>()
                                                                           .ToList();
        }

        public Task<IList<IDefaultNotificationSetting>> GetAllSettingsAsync()
        {
            // Runs the same synchronous query on a thread-pool thread and returns its list
            // unchanged.
            return Task.Run(() =>
                GetAllSettings());
        }

        public void OpenSettings(IDefaultNotificationSetting notification)
        {
            // A null setting is ignored rather than starting the settings screen without a channel
            // id.
            if (notification == null) return;

            var intent = new Android.Content.Intent(Android.Provider.Settings.ActionChannelNotificationSettings)
                .AddFlags(Android.Content.ActivityFlags.ClearTask)
                .PutExtra(Android.Provider.Settings.ExtraAppPackage, this._context.PackageName)
                .PutExtra(Android.Provider.Settings.ExtraChannelId, notification.Id);

            // Starts the screen from the current foreground activity held by the plugin, not from
            // _context.
            CrossCurrentActivity.Current.Activity.StartActivity(intent);
        }

        void InitGroup(Android.App.NotificationManager notificationManager)
        {
            // This group id must match the Group value given to each channel in
            // InitializeNotificationSettings.
            var ng = new NotificationChannelGroup("notification_channel_group_basic", GetString(Resource.String.notification_group_basic_name));
            notificationManager.CreateNotificationChannelGroup(ng);
        }

        public void InitializeNotificationSettings()
        {
            var notificationManager = (NotificationManager)this._context.GetSystemService(Android.Content.Context.NotificationService);

            // The group is created first so that each channel's Group value refers to a group that
            // already exists.
            InitGroup(notificationManager);

            // 受信設定
            var name1 = new Java.Lang.String(GetString(Resource.String.notification_channel_receive_name));
            var level1 = NotificationImportance.High;
            // High importance with lights and vibration; the default sound is kept because
            // SetSound is not called.
            var notificationChannel1 = new NotificationChannel("notification_channel_1", name1, level1);
            notificationChannel1.EnableLights(true);
            notificationChannel1.EnableVibration(true);
            notificationChannel1.Group = "notification_channel_group_basic";
            notificationManager.CreateNotificationChannel(notificationChannel1);


            // より優先すべきでない通知
            var name2 = new Java.Lang.String(GetString(Resource.String.notification_channel_other_name));
            var level2 = NotificationImportance.Low;
            // Low importance with sound, lights, vibration and badge all turned off.
            var notificationChannel2 = new NotificationChannel("notification_channel_2", name2, level2);
            notificationChannel2.EnableLights(false);
            notificationChannel2.EnableVibration(false);
            notificationChannel2.SetSound(null, null);
            notificationChannel2.SetShowBadge(false);
            notificationChannel2.Group = "notification_channel_group_basic";
            notificationManager.CreateNotificationChannel(notificationChannel2);

            // 送受信エラー
            var name3 = new Java.Lang.String(GetString(Resource.String.notification_channel_send_receive_error_name));
            var level3 = NotificationImportance.High;
            // Same alerting as channel 1 (high importance, lights, vibration), but without the
            // badge.
            var notificationChannel3 = new NotificationChannel("notification_channel_3", name3, level3);

            notificationChannel3.EnableLights(true);
            notificationChannel3.EnableVibration(true);
            notificationChannel3.SetShowBadge(false);
            notificationChannel3.Group = "notification_channel_group_basic";

            notificationManager.CreateNotificationChannel(notificationChannel3);
        }

        /// <summary>
        /// Reads strings through the application context rather than the injected _context.
        /// </summary>
        string GetString(int resourceId)
        {
            return Android.App.Application.Context.Resources.GetString(resourceId);
        }
    }
}

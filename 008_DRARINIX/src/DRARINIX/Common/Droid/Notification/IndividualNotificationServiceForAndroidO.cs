/*
 * Gives each individual notification its own Android notification channel inside one shared
 * channel group. The channel id is the notification's Id and the channel name is its address.
 * There is no separate store: GetAllSettings rebuilds the objects from the system's channels in
 * that group, so the system channel list is the only record. The group is created in the
 * constructor and created again on locale change, which updates its localized name under the same
 * id. Create, delete and list run on the thread pool via Task.Run.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using DRARINIX.Notification;

namespace DRARINIX.Common.Droid.Notification
{
    internal class IndividualNotificationServiceForAndroidO : IIndividualNotificationService
    {
        /// <summary>
        /// Settings action and extra keys used to open one channel's system settings page.
        /// </summary>
        private class Settings
        {
            internal const string ActionChannelNotificationSettings = "android.settings.CHANNEL_NOTIFICATION_SETTINGS";
            internal const string ExtraAppPackage = "android.provider.extra.APP_PACKAGE";
            internal const string ExtraChannelId = "android.provider.extra.CHANNEL_ID";
        }

        /// <summary>
        /// Group id shared by all individual channels. GetAllSettings filters on it, so changing it
        /// would hide every channel created under the old id.
        /// </summary>
        internal const string NotificationChannelGroupIndividual = "notification_channel_group_individual";

        private Context _context;

        public IndividualNotificationServiceForAndroidO(Context context)
        {
            // Keeps the application context rather than the caller's context.
            _context = context.ApplicationContext;

            InitGroup();
        }

        public bool IsAvailable => true;

        private void InitGroup()
        {
            var manager = (NotificationManager)_context.GetSystemService(Context.NotificationService);
            // The name is read from resources at call time, so it follows the current locale.
            var group = new NotificationChannelGroup(NotificationChannelGroupIndividual, DRARINIX.Resources.DrarinixResources.IndividualNotificationGroupName);
            manager.CreateNotificationChannelGroup(group);
        }

        public Task<IIndividualNotification> CreateAsync(string address)
        {
            return Task.Run(() => Create(address));
        }

        /// <summary>
        /// 通知IDを生成し、チャネルを生成して返す
        /// </summary>
        private IIndividualNotification Create(string address)
        {
            // The id comes from lower-casing the address, so addresses differing only in case map
            // to the same channel.
            var settings = new IndividualNotification(address);

            CreateChannel(settings);

            return settings;
        }

        private void CreateChannel(IIndividualNotification notification)
        {
            var manager = (NotificationManager)_context.GetSystemService(Context.NotificationService);

            var name = new Java.Lang.String(notification.Address);
            var importance = NotificationImportance.High;
            // Creating a channel with an existing id does not reset the user's changes to
            // importance, lights or vibration. A repeated create only refreshes the name.
            var channel = new NotificationChannel(notification.Id, name, importance)
            {
                Group = NotificationChannelGroupIndividual,
            };

            channel.EnableLights(true);
            channel.EnableVibration(true);

            manager.CreateNotificationChannel(channel);
        }

        public Task DeleteAsync(IIndividualNotification notification)
        {
            return Task.Run(() => Delete(notification));
        }

        private void Delete(IIndividualNotification notification)
        {
            DeleteChannel(notification);
        }

        private void DeleteChannel(IIndividualNotification notification)
        {
            var manager = (NotificationManager)_context.GetSystemService(Context.NotificationService);
            // Deleting the system channel is the whole delete, since nothing else tracks the
            // notification.
            manager.DeleteNotificationChannel(notification.Id);
        }

        public Task<IList<IIndividualNotification>> GetAllSettingsAsync()
        {
            return Task.Run<IList<IIndividualNotification>>(() => GetAllSettings());
        }

        public IList<IIndividualNotification> GetAllSettings()
        {
            var manager = (NotificationManager)_context.GetSystemService(Context.NotificationService);

            // The channel's name becomes the address and its stored id is kept as-is rather than
            // derived again from the name.
            return manager.NotificationChannels
                         .Where(ch => ch.Group == NotificationChannelGroupIndividual)
                         .Select(ch => new IndividualNotification(ch.Name, ch.Id))
                         .Cast<IIndividualNotification>()
                         .ToList();
        }

        public void OnLocaleChanged()
        {
            InitGroup();
        }

        public void OpenSettings(IIndividualNotification notification)
        {
            // The package and channel id extras select which app and which channel the system
            // settings page shows.
            Intent intent = new Intent(Settings.ActionChannelNotificationSettings)
                            .AddFlags(ActivityFlags.ClearTask)
                            .PutExtra(Settings.ExtraAppPackage, _context.PackageName)
                            .PutExtra(Settings.ExtraChannelId, notification.Id);
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.StartActivity(intent);
        }
    }
}

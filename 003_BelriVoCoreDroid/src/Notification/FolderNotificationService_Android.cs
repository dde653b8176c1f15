using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using BelriVo.Core.Common.Notification;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Droid.Notification
{
    /// <summary>
    /// Folder notification settings; the work is done by the implementation a subclass chooses
    /// for the API level.
    /// </summary>
    public class FolderNotificationService_Android : IFolderNotificationService
    {
        protected IFolderNotificationService _serviceImpl;

        public bool IsAvailable => _serviceImpl.IsAvailable;

        public IFolderNotification Get(IFolder folder) => _serviceImpl.Get(folder);

        public Task<IFolderNotification> UpdateAsync(IFolder folder) => _serviceImpl.UpdateAsync(folder);

        public Task<IFolderNotification> CreateAsync(IFolder folder) => _serviceImpl.CreateAsync(folder);

        public Task DeleteAsync(long folderId) => _serviceImpl.DeleteAsync(folderId);

        public Task DeleteGroupAsync(IAccount account) => _serviceImpl.DeleteGroupAsync(account);

        public Task OnLocaleChanged() => _serviceImpl.OnLocaleChanged();

        public void OpenSettings(IFolderNotification notification) => _serviceImpl.OpenSettings(notification);
    }

    /// <summary>
    /// One notification channel a folder, in one channel group an account (Android 8.0 and later).
    /// </summary>
    public class FolderNotificationService_AndroidO : IFolderNotificationService
    {
        private const string ActionChannelNotificationSettings = "android.settings.CHANNEL_NOTIFICATION_SETTINGS";
        private const string ExtraAppPackage = "android.provider.extra.APP_PACKAGE";
        private const string ExtraChannelId = "android.provider.extra.CHANNEL_ID";

        private readonly Context _context;
        private AccountManager _accountManager;

        public FolderNotificationService_AndroidO(Context context, AccountManager accountManager = null)
        {
            _context = context.ApplicationContext;
            _accountManager = accountManager;
        }

        public bool IsAvailable => true;

        /// <summary>
        /// Made on first use when none was given, so that building the service resolves nothing.
        /// </summary>
        private AccountManager Accounts => _accountManager ?? (_accountManager = new AccountManager());

        private NotificationManager Manager => (NotificationManager)_context.GetSystemService(Context.NotificationService);

        /// <summary>
        /// The label of the account's channel group.
        /// </summary>
        protected virtual string DetermineGroupName(IAccount account)
        {
            return account.MailAddress;
        }

        /// <summary>
        /// Null when the folder has no channel yet.
        /// </summary>
        public IFolderNotification Get(IFolder folder)
        {
            var channel = Manager.GetNotificationChannel(folder.ToFolderNotificationId());
            return channel == null ? null : new FolderNotification(folder, channel.Id, channel.Group);
        }

        /// <summary>
        /// Renames the folder's channel, or creates it when it is missing.
        /// </summary>
        public Task<IFolderNotification> UpdateAsync(IFolder folder)
        {
            return CreateAsync(folder);
        }

        public async Task<IFolderNotification> CreateAsync(IFolder folder)
        {
            var account = await Accounts.GetAccount(folder.AccountId);
            var groupId = folder.ToFolderNotificationGroupId();
            if (account != null)
            {
                Manager.CreateNotificationChannelGroup(new NotificationChannelGroup(groupId, DetermineGroupName(account)));
            }

            var channel = new NotificationChannel(folder.ToFolderNotificationId(), folder.FolderName, NotificationImportance.High)
            {
                Group = groupId,
            };
            channel.EnableLights(true);
            channel.EnableVibration(true);
            Manager.CreateNotificationChannel(channel);

            return new FolderNotification(folder, channel.Id, groupId);
        }

        public Task DeleteAsync(long folderId)
        {
            return Task.Run(() => Manager.DeleteNotificationChannel(folderId.ToFolderNotificationId()));
        }

        public Task DeleteGroupAsync(IAccount account)
        {
            return Task.Run(() => Manager.DeleteNotificationChannelGroup(account.ToFolderNotificationGroupId()));
        }

        /// <summary>
        /// Creating a group again with the same id refreshes its name for the new language.
        /// </summary>
        public async Task OnLocaleChanged()
        {
            foreach (var group in Manager.NotificationChannelGroups.ToList())
            {
                var accountId = group.FindFolderNotificationGroupAccountId();
                if (accountId == null)
                    continue;

                var account = await Accounts.GetAccount((int)accountId.Value);
                if (account != null)
                {
                    Manager.CreateNotificationChannelGroup(new NotificationChannelGroup(group.Id, DetermineGroupName(account)));
                }
            }
        }

        public void OpenSettings(IFolderNotification notification)
        {
            Intent intent = new Intent(ActionChannelNotificationSettings)
                            .AddFlags(ActivityFlags.ClearTask)
                            .PutExtra(ExtraAppPackage, _context.PackageName)
                            .PutExtra(ExtraChannelId, notification.Id);
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.StartActivity(intent);
        }

        private class FolderNotification : IFolderNotification
        {
            public FolderNotification(IFolder folder, string id, string groupId)
            {
                Folder = folder;
                Id = id;
                GroupId = groupId;
            }

            public string GroupId { get; }

            public string Id { get; }

            public IFolder Folder { get; }
        }
    }
}

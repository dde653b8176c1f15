/*
 * Builds, posts, looks up and cancels Android status-bar notifications described by
 * INotificationContainer objects. Show first checks that a body-receive update still has a live
 * notification and asks a container-resolved limitation handler whether to go on.
 * CreateNotification then builds a NotificationCompat notification with a channel, icon, priority,
 * progress, sound and PendingIntent, and the manager wrapper posts it under a tag and id taken
 * from the notification type. The id is the numeric enum value and the tag is a message id, an
 * account id or null, so GetActiveNotifications can turn posted notifications back into containers
 * and Cancel can remove them. A strategy chosen once by OS version in the constructor handles
 * channel setup and notification settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Service.Notification;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using BelriVo.Core.Dependency;
using BelriVo.Core.DataStore;
using BelriVo.Core.Droid.Content;
using BelriVo.Core.Droid.Extensions;
using BelriVo.Core.Logging;
using Unity;
using BelriVo.Core.Notification;
using static Android.OS.Build.VERSION;
using Uri = Android.Net.Uri;
using NotificationPriority = BelriVo.Core.Notification.NotificationPriority;
using NotificationLimitationCircumventInterface = BelriVo.Core.Common.Notification.INotificationLimitationCircumvent;
using IFolderNotificationService = BelriVo.Core.Common.Notification.IFolderNotificationService;

namespace BelriVo.Core.Droid.Notification
{
    /// <summary>
    /// Implements both the platform-neutral and the Android-specific notification interfaces. An
    /// instance also keeps request-code state between calls, so each instance hands out its own
    /// sequence of request codes.
    /// </summary>
    public class NotificationService : IPlatformNotificationService, INotificationServiceAndroid
    {
        #region Fields
        protected readonly IContextWrapper _context;
        private readonly INotificationManagerWrapper _notificationManager;
        private readonly INotificationChannelStrategy _channelStrategy;
        /// <summary>
        /// Holds the values of every public string field on NotificationUserInfoKey.
        /// GetPendingIntent leaves these keys out when it copies user info into intent extras. The
        /// query is stored without ToList, so the reflection runs again each time it is enumerated.
        /// </summary>
        private readonly IEnumerable<string> _reservedNotificationUserInfoKeys;
        const string Tag = nameof(NotificationService);
        /// <summary>
        /// Holds the last value CreateRequestCode returned, so the same code is not handed out
        /// twice in a row.
        /// </summary>
        private int? _beforeRequestCode;
        /// <summary>
        /// When no service is injected this stays null until the FolderNotificationService property
        /// first resolves and caches one.
        /// </summary>
        private IFolderNotificationService _folderNotificationService = null;
        #endregion

        #region Constructors
        /// <summary>
        /// Wraps the application context rather than the passed context. Unlike the injectable
        /// constructor, it creates the notification channels at once.
        /// </summary>
        public NotificationService(Context context) : this(new Content.ContextWrapper(context.ApplicationContext))
        {
            InitializeNotificationChannels();
        }

        /// <summary>
        /// Injection constructor. A null manager falls back to the system NotificationManager. This
        /// overload does not initialize channels, so callers that use it must run
        /// InitializeNotificationChannels themselves when channels are needed.
        /// </summary>
        protected internal NotificationService(IContextWrapper context, INotificationManagerWrapper notificationManager = null, IFolderNotificationService folderNotificationService = null)
        {
            _context = context;
            _notificationManager = notificationManager ?? new NotificationManagerWrapper((NotificationManager)context.GetSystemService(Context.NotificationService));
            _reservedNotificationUserInfoKeys = typeof(NotificationUserInfoKey).GetFields().Where(field => field.FieldType == typeof(string)).Select(field => (string)field.GetValue(typeof(NotificationUserInfoKey)));
            _folderNotificationService = folderNotificationService;

            // Notification channels exist only from Android O (API 26), so older versions get a
            // strategy that works without them.
            if ((int)SdkInt < (int)BuildVersionCodes.O)
            {
                _channelStrategy = new NotificationChannelStrategy_AndroidNOrOlder(context);
            }
            else
            {
                _channelStrategy = new NotificationChannelStrategy_AndroidO(context);
            }
        }
        #endregion

        #region Notification Container
        /// <summary>
        /// send notification
        /// </summary>
        /// <param name="container"></param>
        public void Show(INotificationContainer container)
        {
            try
            {
                // Because of short-circuit evaluation, the limitation handler is only asked when
                // the active-notification check has passed. A false from either check drops the
                // notification without posting it.
                if (!CheckActiveNotification(container) || !CheckNotificationLimitationBeforeShow(container))
                {
                    return;
                }

                var notification = CreateNotification(container);
                // Tag and id come from the same helpers that Cancel and CheckActiveNotification
                // use. Posting again with the same pair replaces the earlier notification instead
                // of adding a new one.
                _notificationManager.Notify(GetNotficationTag(container.NotificationType, container.Account, container.MessageId),
                    GetNotficationId(container.NotificationType),
                    new NotificationWrapper(notification)
                );
            }
            catch (Exception e)
            {
                // Every exception is logged and swallowed, including the ArgumentException thrown
                // for unmapped types or priorities, so Show never throws to its caller.
                Logging.Logging.Error(Tag, "Failed to call Show() " + e, null);
            }
        }

        public bool IsNotificationEnabled()
        {
            // Reads the global application context directly instead of the injected wrapper, so a
            // substituted manager wrapper has no effect on this answer.
            var manager = (NotificationManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.NotificationService);
            return manager.AreNotificationsEnabled();
        }

        /// <summary>
        /// delegate to NotificationLimitationCircumvent
        /// </summary>
        /// <param name="container"></param>
        /// <returns></returns>
        private bool CheckNotificationLimitationBeforeShow(INotificationContainer container)
        {
            // The handler is resolved from the dependency container on every call. Its return
            // value decides whether Show goes on to post.
            var limitationCircumvent = DependencyManager.Instance.Container.Resolve<NotificationLimitationCircumventInterface>();
            return limitationCircumvent.OnShowNotification(this, container);
        }

        /// <summary>
        /// A body receive notification is only shown when the same notification is still active
        /// </summary>
        /// <param name="container"></param>
        /// <returns></returns>
        internal bool CheckActiveNotification(INotificationContainer container)
        {
            // Only body-receive updates are gated; every other container passes. For example, a
            // NewMessage update with MessageId 42 passes only while a notification with the
            // NewMessage id and tag "42" is still posted, so a notification the user dismissed is
            // not shown again.
            if (container.IsBodyReceiveNotification)
            {
                var notificationId = GetNotficationId(container.NotificationType);
                var notificationTag = GetNotficationTag(container.NotificationType, container.Account, container.MessageId);
                return _notificationManager.GetActiveNotifications()
                    .Any(arg => arg.Id == notificationId && arg.Tag.Equals(notificationTag));
            }
            return true;
        }

        public List<INotificationContainer> GetActiveNotifications(NotificationType type)
        {
            // Only NewMessage can be looked up; any other type gets null, not an empty list.
            if (type != NotificationType.NewMessage)
            {
                return null;
            }
            // Only entries whose id equals the NewMessage enum value are kept. Entries that
            // GetNotificationContainer cannot map are dropped. The rebuilt containers carry only
            // the type, message id and time, not the title or text.
            return _notificationManager.GetActiveNotifications()
                .Where(a => a.Id == GetNotficationId(type))
                .Select(a => GetNotificationContainer(a.StatusBarNotification as StatusBarNotification))
                .Where(c => c != null).Select(x => x).ToList();
        }
        #endregion

        public Android.App.Notification CreateNotification(INotificationContainer container)
        {
            //Detail of Title
            var style = new NotificationCompat.BigTextStyle()
                .SetBigContentTitle(container.Title)
                .BigText(container.Content);

            // The builder's context comes from the wrapped application context. Channel, icon and
            // intent lookups can throw ArgumentException for unmapped types, which stops the
            // build. VisibilityPrivate keeps the notification visible on a secure lock screen but
            // hides its content there.
            var notificationBuilder =
                new NotificationCompat.Builder((Context)_context.ApplicationContext.Context)
                .SetChannelId(GetChannelId(container))
                .SetSmallIcon(GetIcon(container.NotificationType))
                .SetContentTitle(container.Title)
                .SetContentText(container.Content)
                .SetContentInfo(container.SubInfo)
                .SetStyle(style)
                .SetShowWhen(true)
                .SetVisibility(NotificationCompat.VisibilityPrivate)
                .SetPriority(GetPriority(container.Priority))
                .SetAutoCancel(container.AutoCancel)
                .SetContentIntent(GetPendingIntent(container));

            // A received date replaces the builder's default timestamp. SetShowWhen makes that
            // time visible.
            if (container.ReceivedDate.HasValue == true)
            {
                notificationBuilder.SetWhen(container.ReceivedDate.Value);
            }

            // SetProgress takes ints, so large progress values are scaled by a shared power of
            // ten. For example, MaxProgress 5,000,000,000 gives a factor of 10, so max becomes
            // 500,000,000. CurrentProgress 1,234,567,890 then becomes 123,456,789, which keeps the
            // ratio.
            if (container.HasProgress == true)
            {
                double correction = GetCorrectionMagnificationIntToDouble(container.MaxProgress);
                int max = (int)(container.MaxProgress / correction);
                int current = (int)(container.CurrentProgress / correction);
                notificationBuilder.SetProgress(max, current, false);
            }

            // Only NewMessage and the failure group get alert settings here. All other types keep
            // the builder's and channel's defaults.
            switch (container.NotificationType)
            {
                case NotificationType.NewMessage:
                    SetSoundSetting(notificationBuilder);
                    break;
                case NotificationType.SentFail:
                case NotificationType.SentFailByCommunicationRestriction:
                case NotificationType.ReceivedFail:
                case NotificationType.UnsupportedAttachment:
                case NotificationType.SyncTimeExceeded:
                case NotificationType.PreWarningDataSize:
                {
                    // Below Android O these failure types get only an explicit vibration pattern
                    // and no default sound. From O on they use the same sound setting as new
                    // messages.
                    if ((int)SdkInt < (int)BuildVersionCodes.O)
                    {
                        // setVibrate
                        notificationBuilder.SetVibrate(new long[1]);
                    }
                    else
                    {
                        SetSoundSetting(notificationBuilder);
                    }
                    break;
                }
                case NotificationType.StartupErrorMultiDevice:
                    break;
                case NotificationType.UpdateNotify:
                    break;
                case NotificationType.Downloaded:
                    break;
                case NotificationType.Downloading:
                    break;
                default:
                    break;
            }

            var notification = notificationBuilder.Build();
            // The flags are applied to the built Notification object, so this has to come after
            // Build.
            notification = SetFlags(notification, container);
            return notification;
        }

        /// <summary>
        /// Returns the smallest power of ten that brings value down to int.MaxValue or below.
        /// Values that already fit, and negative values, give 1. For example, 3,000,000,000 gives
        /// 10 and 25,000,000,000 gives 100.
        /// </summary>
        internal double GetCorrectionMagnificationIntToDouble(double value)
        {
            double correctionValue = 1;
            while (value / correctionValue > int.MaxValue)
            {
                correctionValue *= 10;
            }
            return correctionValue;
        }

        /// <summary>
        /// Maps each type to one of three fixed channel ids. NewMessage alone may use a per-folder
        /// channel. An unlisted type throws, and Show then logs the error and posts nothing.
        /// </summary>
        protected internal virtual string GetChannelId(INotificationContainer notification)
        {
            switch (notification.NotificationType)
            {
                case NotificationType.SentFail:
                case NotificationType.SentFailByCommunicationRestriction:
                case NotificationType.ReceivedFail:
                case NotificationType.UnsupportedAttachment:
                case NotificationType.SyncTimeExceeded:
                case NotificationType.PreWarningDataSize:
                case NotificationType.ReceivedFailByCommunicationRestriction:
                case NotificationType.ReceivedFailByServerConnection:
                case NotificationType.ReceivedFailByNotProvisioned:
                    return "notification_channel_3";
                case NotificationType.StartupErrorMultiDevice:
                case NotificationType.UpdateNotify:
                case NotificationType.UpdateMessage:
                case NotificationType.IgnoringBatteryOptimizations:
                case NotificationType.DirectBoot:
                case NotificationType.RestartApp:
                case NotificationType.FullStorage:
                case NotificationType.AdHoc:
                case NotificationType.BackupProgress:
                case NotificationType.InAppBackup:
                case NotificationType.Sending:
                case NotificationType.Downloading:
                case NotificationType.Downloaded:
                case NotificationType.FileSaveError:
                case NotificationType.FileTypeError:
                case NotificationType.ContentsResumeSts:
                    return "notification_channel_2";
                case NotificationType.NewMessage:
                    // Falls back to the general new-message channel when the container has no
                    // folder or the folder service returns no entry.
                    var id = GetFolderNotificationChannelId(notification);
                    return id ?? "notification_channel_1";
                default:
                    throw new System.ArgumentException();
            }
        }

        /// <summary>
        /// An injected service always wins. Otherwise the first access resolves one from the
        /// container and caches it in the field.
        /// </summary>
        private IFolderNotificationService FolderNotificationService =>
            _folderNotificationService
            ?? (_folderNotificationService = DependencyManager.Instance.Container.Resolve<IFolderNotificationService>());

        private string GetFolderNotificationChannelId(INotificationContainer notification)
        {
            var folder = notification.Folder;
            // The null-conditional returns null when the folder service has no entry for the
            // folder, which sends GetChannelId to its fallback.
            return folder != null ? FolderNotificationService.Get(folder)?.Id : null;
        }

        /// <summary>
        /// A type missing from this switch throws, so a type needs an icon here as well as a
        /// channel, a tag and an intent case before Show can post it.
        /// </summary>
        protected internal virtual int GetIcon(NotificationType notificationType)
        {
            switch (notificationType)
            {
                case NotificationType.NewMessage:
                case NotificationType.Sending:
                case NotificationType.FileTypeError:
                case NotificationType.FileSaveError:
                    return Resource.Drawable.ic_stat_newmail;
                case NotificationType.ReceivedFail:
                case NotificationType.Downloading:
                case NotificationType.SyncTimeExceeded:
                case NotificationType.PreWarningDataSize:
                    return Resource.Drawable.ic_mail_receive_error;
                case NotificationType.SentFail:
                case NotificationType.SentFailByCommunicationRestriction:
                    return Resource.Drawable.ic_mail_send_error;
                case NotificationType.StartupErrorMultiDevice:
                case NotificationType.UpdateMessage:
                case NotificationType.ContentsResumeSts:
                case NotificationType.FullStorage:
                    return Resource.Drawable.ic_status_caution;
                case NotificationType.UpdateNotify:
                    return Resource.Drawable.ic_stat_update;
                case NotificationType.Downloaded:
                    return Resource.Drawable.ic_stat_up_downloading;
                default:
                    throw new System.ArgumentException();
            }
        }

        internal int GetPriority(NotificationPriority priority)
        {
            // Only High and Low are mapped. Any other priority throws ArgumentException.
            switch (priority)
            {
                case NotificationPriority.High:
                    return NotificationCompat.PriorityHigh;
                case NotificationPriority.Low:
                    return NotificationCompat.PriorityLow;
                default:
                    throw new System.ArgumentException();
            }
        }

        /// <summary>
        /// The tag separates notifications that share a type id. Account-scoped failures use the
        /// account id, so each account keeps one such notification. NewMessage uses the message id,
        /// so each message gets its own. All other types use null, which leaves one notification
        /// per type.
        /// </summary>
        internal string GetNotficationTag(NotificationType notificationType, IAccount account, long messageId)
        {
            switch (notificationType)
            {
                case NotificationType.SentFail:
                case NotificationType.ReceivedFail:
                case NotificationType.SentFailByCommunicationRestriction:
                case NotificationType.SyncTimeExceeded:
                case NotificationType.ReceivedFailByCommunicationRestriction:
                case NotificationType.ReceivedFailByServerConnection:
                {
                    // With a null account these types fall out of the switch to the
                    // ArgumentException at the end.
                    if (account != null)
                    {
                        var accountId = account.AccountId;
                        return account.AccountId.ToString();
                    }
                    break;
                }
                case NotificationType.StartupErrorMultiDevice:
                case NotificationType.PreWarningDataSize:
                case NotificationType.ContentsResumeSts:
                case NotificationType.UnsupportedAttachment:
                    return null;
                case NotificationType.NewMessage:
                    return messageId.ToString();
                case NotificationType.UpdateNotify:
                    return null;
                case NotificationType.Sending:
                case NotificationType.Downloading:
                case NotificationType.Downloaded:
                case NotificationType.FileSaveError:
                case NotificationType.FileTypeError:
                case NotificationType.UpdateMessage:
                    return null;
                case NotificationType.DirectBoot:
                case NotificationType.ReceivedFailByNotProvisioned:
                case NotificationType.VMessage:
                case NotificationType.IgnoringBatteryOptimizations:
                case NotificationType.RestartApp:
                case NotificationType.WapPush:
                case NotificationType.AutoSend:
                case NotificationType.FullStorage:
                case NotificationType.AdHoc:
                case NotificationType.BackupProgress:
                case NotificationType.InAppBackup:
                case NotificationType.MailToBackupSaveError:
                case NotificationType.MailToBackupRestoreError:
                case NotificationType.MailToBackupRestoreOver2GbError:
                case NotificationType.WaitChoiceText:
                case NotificationType.ComMilterMailArrival:
                case NotificationType.WaitForConfirm:
                case NotificationType.OutofDateError:
                case NotificationType.ContractOutDateError:
                case NotificationType.ServerMailMax:
                case NotificationType.NotDifferentDomainReply:
                case NotificationType.ServerMailSendError:
                case NotificationType.AuthenticationError:
                case NotificationType.NotSupportedInSubscribersChange:
                case NotificationType.RetrieveCountError:
                    return null;
            }
            // Reached for enum values not listed above, and for account-scoped types called
            // without an account.
            throw new System.ArgumentException();
        }

        internal int GetNotficationId(NotificationType notificationType)
        {
            // ids match enum values so cannot prepare both type and id.
            return (int)notificationType;
        }

        internal NotificationType? GetNotificationType(int id)
        {
            // Ids that match no enum value give null, so unknown notifications are skipped when
            // containers are rebuilt.
            if (Enum.IsDefined(typeof(NotificationType), id))
            {
                return (NotificationType)id;
            }
            return null;
        }

        internal INotificationContainer GetNotificationContainer(StatusBarNotification statusBarNotification)
        {
            var type = GetNotificationType(statusBarNotification.Id);
            if (type == null)
            {
                return null;
            }
            var container = new NotificationContainer((NotificationType)type);
            switch (type)
            {
                case NotificationType.NewMessage:
                {
                    // A tag that is not numeric leaves MessageId at the container's default.
                    if (long.TryParse(statusBarNotification.Tag, out var messageId))
                    {
                        container.MessageId = messageId;
                    }
                    // Copies the posted timestamp back as it is, mirroring SetWhen in
                    // CreateNotification.
                    container.ReceivedDate = statusBarNotification.Notification.When;
                    break;
                }
                default:
                    break;
            }
            return container;
        }

        internal PendingIntent GetPendingIntent(INotificationContainer container)
        {
            Intent intent = null;

            Context context = Android.App.Application.Context;
            if (container.UserInfo != null)
            {
                // An "_ACTION_" entry creates an action intent. A "_CLASS_NAME_" entry then
                // replaces it with an explicit component in this package, so the class name wins
                // when both are present.
                if (container.UserInfo.TryGetValue("_ACTION_", out var value) && value is string action)
                {
                    intent = new Intent(action);
                }
                if (container.UserInfo.TryGetValue("_CLASS_NAME_", out value) && value is string className)
                {
                    intent = new Intent();
                    intent.SetComponent(new ComponentName(context.PackageName, className));
                }
            }

            if (intent == null)
            {
                // Without usable user info, the app's launch intent is the base.
                PackageManager pm = context.PackageManager;
                intent = pm.GetLaunchIntentForPackage(context.PackageName);
            }

            // ClearTop with SingleTop brings an existing instance of the target activity to the
            // front instead of stacking a new one.
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);

            if (container.Account != null)
            {
                intent.SetAccountId(container.Account.AccountId);
            }
            // The message id is always written, even when it is the default value.
            intent.SetMessageId(container.MessageId);

            if (container.UserInfo != null)
            {
                // Skips the reserved keys from NotificationUserInfoKey and drops values that are
                // not strings.
                var extraKeys = container.UserInfo.Keys.Except(_reservedNotificationUserInfoKeys);
                foreach (var key in extraKeys)
                {
                    if (container.UserInfo[key] is string value)
                    {
                        intent.PutExtra(key, value);
                    }
                }
            }

            // This switch runs after the user-info steps, so any SetAction here overrides an
            // "_ACTION_" value. Types in the empty case keep the intent as built. An unlisted type
            // throws.
            switch (container.NotificationType)
            {
                case NotificationType.SentFail:
                {
                    intent.SetAction("com.lorsazo.android.action.OPEN_DRAFTS");
                    break;
                }
                case NotificationType.StartupErrorMultiDevice:
                case NotificationType.ContentsResumeSts:
                {
                    intent.SetAction(Intent.ActionMain);
                    intent.AddCategory(Intent.CategoryLauncher);
                    break;
                }
                case NotificationType.SentFailByCommunicationRestriction:
                {
                    intent.SetAction("com.lorsazo.android.action.OPEN_DRAFTS");
                    intent.SetDataSaverDialogFlag();
                    break;
                }
                case NotificationType.PreWarningDataSize:
                {
                    intent.SetAction("com.lorsazo.android.action.OPEN_TOP");
                    intent.SetDataSaverDialogFlag();
                    break;
                }
                case NotificationType.SyncTimeExceeded:
                {
                    intent.SetAction("com.lorsazo.android.action.OPEN_TOP");
                    intent.SetRestoreMailAccountFlag();
                    break;
                }
                case NotificationType.NewMessage:
                {
                    intent.SetAction("com.lorsazo.android.action.OPEN_DETAIL");
                    break;
                }
                case NotificationType.UpdateNotify:
                {
                    // Replaces the whole intent, so the flags, account id, message id and extras
                    // set above do not reach this activity. Only the SubInfo launch URI is passed.
                    intent = new Intent();
                    intent.SetClassName(context.PackageName, "com.lorsazo.belrivo.belrivo_core.CoreNotificationLaunchActivity");
                    intent.PutExtra(CoreNotificationLaunchActivity.ExtraNotificationLaunchUri, container.SubInfo);
                    break;
                }
                case NotificationType.Downloading:
                case NotificationType.UnsupportedAttachment:
                {
                    intent.SetAction("com.lorsazo.android.action.OPEN_TOP");
                    break;
                }
                case NotificationType.ReceivedFail:
                case NotificationType.UpdateMessage:
                case NotificationType.Sending:
                case NotificationType.Downloaded:
                case NotificationType.FileSaveError:
                case NotificationType.FileTypeError:
                case NotificationType.ReceivedFailByCommunicationRestriction:
                case NotificationType.ReceivedFailByServerConnection:
                case NotificationType.ReceivedFailByNotProvisioned:
                case NotificationType.IgnoringBatteryOptimizations:
                case NotificationType.DirectBoot:
                case NotificationType.RestartApp:
                case NotificationType.FullStorage:
                case NotificationType.AdHoc:
                case NotificationType.BackupProgress:
                case NotificationType.InAppBackup:
                {
                    break;
                }
                default:
                    throw new System.ArgumentException();
            }
            // UpdateCurrent makes a matching PendingIntent take the new extras. The time-based
            // request code keeps separate notifications from sharing one PendingIntent.
            return PendingIntent.GetActivity(context, CreateRequestCode(container), intent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);
        }

        /// <summary>
        ///  Create a Request Code to distinguish PendingIntent by time
        /// </summary>
        /// <param name="container"></param>
        /// <param name="dateTime">optional DateTime</param>
        /// <returns></returns>
        internal int CreateRequestCode(INotificationContainer container, DateTime? dateTime = null)
        {
            // The default time is read here, and every recursive call passes null, so an explicit
            // dateTime is used only on the first attempt.
            dateTime = dateTime ?? DateTime.UtcNow;

            var value = 0;
            // "HHmmssfff" turns the time of day into at most nine digits, so the value fits in an
            // int. For example, 13:45:07.123 gives "134507123", which is 134507123, and the
            // largest is 235959999.
            var numericStrings = dateTime.Value.ToString("HHmmssfff");
            var isValid = int.TryParse(numericStrings, out value);

            if (!isValid)
            {
                // If parsing fails, the message id is used, truncated to int.
                return (int)container.MessageId; 
            }

            // Two calls within the same millisecond would produce the same code, so the method
            // calls itself with the current time until the clock has moved on.
            if (_beforeRequestCode.HasValue && _beforeRequestCode == value)
            {
                return CreateRequestCode(container, null);
            }

            // Recorded only for the value actually returned.
            _beforeRequestCode = value;

            return value;
        }

        internal Android.App.Notification SetFlags(Android.App.Notification notification, INotificationContainer container)
        {
            if (container.IsNotErasable == true)
            {
                // NoClear keeps the notification when the user clears all notifications.
                notification.Flags |= NotificationFlags.NoClear;
            }
            // Set on every notification, so repeated posts under the same tag and id, such as
            // progress updates, do not alert again.
            notification.Flags |= NotificationFlags.OnlyAlertOnce;

            return notification;
        }

        public void Cancel(IList<INotificationContainer> containers)
        {
            // Each container is cancelled on its own, and a failure is logged without stopping the
            // rest.
            foreach (var container in containers)
            {
                Cancel(container);
            }
        }

        public void Cancel(INotificationContainer container)
        {
            try
            {
                // Uses the same tag and id as Show, so it removes exactly the posted notification.
                _notificationManager.Cancel(GetNotficationTag(container.NotificationType, container.Account, container.MessageId), GetNotficationId(container.NotificationType));

                // The limitation handler is told only after the cancel call has returned without
                // an exception.
                UpdateNotificationLimitationAfterCancel(container);
            }
            catch (Exception e)
            {
                Logging.Logging.Error(Tag, "Failed to call Cancel() " + e, null);
            }
        }

        /// <summary>
        /// Update notification limitaion info on cancel notification.
        /// </summary>
        /// <param name="container"></param>
        private void UpdateNotificationLimitationAfterCancel(INotificationContainer container)
        {
            var limitationCircumvent = DependencyManager.Instance.Container.Resolve<NotificationLimitationCircumventInterface>();
            limitationCircumvent.OnCancelNotification(container);
        }

        /// <summary>
        /// First cancels the account's new-message notifications, found through the data store,
        /// then cancels every other type under the tag this account produces. Types whose tag is
        /// null are therefore cancelled whatever account they belong to.
        /// </summary>
        public async Task CancelForDeleateAccount(IAccount account,  CommonDataStore dataStore)
        {

            var activeNotifications =  _notificationManager.GetActiveNotifications();

            // New-message tags are parsed back into message ids. Account membership cannot be seen
            // from the tag alone.
            var messgaes = activeNotifications.Where(a => a.Id == GetNotficationId(NotificationType.NewMessage)).Select(b => long.Parse(b.Tag)).ToList();

            if (messgaes.Any())
            {
               // Awaits the data-store lookup, so the per-type cancels below start only after the
               // message cancels have finished.
               await ChancelDeleatedAccountMessages(messgaes, dataStore, account);
            }

            var NotifitationsExcludingMailReceiveType = Enum.GetValues(typeof(NotificationType)).Cast<NotificationType>().Where(x => x!=NotificationType.NewMessage).ToList();
            foreach (var item in NotifitationsExcludingMailReceiveType)
            {
                if (item != NotificationType.NewMessage)
                {
                    // A message id of 0 is passed because only NewMessage tags use it, and that
                    // type is excluded here.
                    _notificationManager.Cancel(GetNotficationTag(item, account, 0L), GetNotficationId(item));
                }
            }
        }

        internal async Task ChancelDeleatedAccountMessages(IList<long> messageIds, CommonDataStore store , IAccount account )
        {
            // Turns the observable into an awaitable Task. Both completion and error finish it
            // with true, so errors are swallowed. If the stream never ends, the await never
            // returns.
            var completion = new TaskCompletionSource<bool>();

            store.GetMessageRx(messageIds, null)
                .Where(a => a.AccountId == account.AccountId)
                .Subscribe(
                    onNext: (message) =>
                    {
                        // Cancels directly with the message-id tag used for NewMessage. Unlike
                        // Cancel, it does not inform the limitation handler.
                        _notificationManager.Cancel(message.MessageId.ToString(), (int)NotificationType.NewMessage);
                    },
                    onError: e => { completion.TrySetResult(true); },
                    onCompleted: () => { completion.TrySetResult(true); }
                );
            await completion.Task;
        }

        #region INotificationService implementation
        public virtual void OnLocaleChanged()
        {
            // Runs the strategy's channel initialization again when the locale changes.
            InitializeNotificationChannels();
        }

        internal void InitializeNotificationChannels()
        {
            _channelStrategy.InitializeNotificationSettings();
        }

        protected internal virtual Uri GetDefaultSoundUri()
        {
            // Returning null makes SetSoundSetting use the system default sound. Subclasses can
            // override this to supply a specific sound URI.
            return null;
        }

        internal void SetSoundSetting(NotificationCompat.Builder notificationBuilder)
        {
            var soundUri = GetDefaultSoundUri();
            // With no URI, the default vibration, lights and sound are all used. With a URI, the
            // default sound is left out and the given sound plays on the notification audio
            // stream.
            if (soundUri == null)
            {
                // NotificationCompat Default
                notificationBuilder.SetDefaults(
                        (int)(NotificationDefaults.Vibrate |
                                NotificationDefaults.Lights |
                                NotificationDefaults.Sound));
            }
            else
            {
                notificationBuilder.SetDefaults((int)(NotificationDefaults.Vibrate | NotificationDefaults.Lights));
                notificationBuilder.SetSound(soundUri, (int)Android.Media.Stream.Notification);
            }
        }

        public bool IsDefaultNotificationSettingAvailable { get => _channelStrategy.IsDefaultNotificationSettingAvailable; }

        public void OpenSettings(IDefaultNotificationSetting notification)
        {
            _channelStrategy.OpenSettings(notification);
        }

        public void OpenSettings()
        {
            // Opens the system notification settings page for this app's package. NewTask adds a
            // new-task flag to the intent.
            Intent intent = new Intent(Android.Provider.Settings.ActionAppNotificationSettings)
                .AddFlags(ActivityFlags.NewTask)
                .PutExtra(Android.Provider.Settings.ExtraAppPackage, _context.PackageName);

            intent.PutExtra(Android.Provider.Settings.ExtraChannelId, Application.Context.ApplicationInfo.Uid);
            // Started from whichever activity the plugin reports as current.
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.StartActivity(intent);
        }

        public Task<IList<IDefaultNotificationSetting>> GetAllSettingsAsync()
        {
            // The strategy that was picked by OS version in the constructor supplies the settings
            // list.
            return _channelStrategy.GetAllSettingsAsync();
        }

        public IList<IDefaultNotificationSetting> GetAllSettings()
        {
            return _channelStrategy.GetAllSettings();
        }
        #endregion
    }
}

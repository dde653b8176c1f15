/*
 * Customizes the shared Android notification service for this app by picking a status-bar icon per
 * notification type, supplying a packaged default sound and routing channels. When the locale
 * changes, the base service is updated first and then the individual notification service resolved
 * from the dependency container. New-message notifications whose sender matches an individual
 * setting's address use that setting's channel, and every other notification uses the base
 * channel.
 */
using System;
using System.Linq;
using Android.Content;
using BelriVo.Core.Common.Notification;
using BelriVo.Core.Dependency;
using BelriVo.Core.Droid.Content;
using BelriVo.Core.Droid.Notification;
using BelriVo.Core.Notification;
using DRARINIX.Notification;
using Unity;
using Uri = Android.Net.Uri;

namespace DRARINIX.Common.Droid.Notification
{
    public class DrarinixNotificationService : NotificationService
    {
        public DrarinixNotificationService(Context context) : base(context)
        {
        }

        /// <summary>
        /// Accepts wrapper interfaces for the context and notification manager instead of a raw
        /// Context, and passes null as the base's folder notification service.
        /// </summary>
        protected internal DrarinixNotificationService(IContextWrapper context, INotificationManagerWrapper notificationManager) : base(context, notificationManager, (IFolderNotificationService)null)
        {
        }

        /// <summary>
        /// Groups types into icon families: arrival, sending and file errors; receive-side errors;
        /// send-side errors; cautions; update notices; and transfer or backup progress.
        /// </summary>
        protected override int GetIcon(NotificationType notificationType)
        {
            switch (notificationType)
            {
                case NotificationType.NewMessage:
                case NotificationType.WaitChoiceText:
                case NotificationType.ComMilterMailArrival:
                case NotificationType.WaitForConfirm:
                case NotificationType.Sending:
                case NotificationType.FileTypeError:
                case NotificationType.FileSaveError:
                    return Resource.Drawable.drarinix_ic_stat_newmail;

                case NotificationType.OutofDateError:
                case NotificationType.ContractOutDateError:
                case NotificationType.ServerMailMax:
                case NotificationType.MailRetrievalError:
                case NotificationType.NotDifferentDomainReply:
                case NotificationType.ReceivedFailByCommunicationRestriction:
                case NotificationType.ReceivedFailByServerConnection:
                case NotificationType.ReceivedFailByNotProvisioned:
                case NotificationType.SyncTimeExceeded:
                case NotificationType.PreWarningDataSize:
                    return Resource.Drawable.drarinix_ic_mail_receive_error;

                case NotificationType.SentFail:
                case NotificationType.ServerMailSendError:
                case NotificationType.SentFailByCommunicationRestriction:
                    return Resource.Drawable.drarinix_ic_mail_send_error;

                case NotificationType.AuthenticationError:
                case NotificationType.NotSupportedInSubscribersChange:
                case NotificationType.RetrieveCountError:
                case NotificationType.UpdateMessage:
                case NotificationType.IgnoringBatteryOptimizations:
                case NotificationType.DirectBoot:
                case NotificationType.RestartApp:
                case NotificationType.FullStorage:
                case NotificationType.StartupErrorMultiDevice:
                case NotificationType.ContentsResumeSts:
                    return Resource.Drawable.drarinix_ic_status_caution;

                case NotificationType.UpdateNotify:
                    return Resource.Drawable.drarinix_ic_stat_update;

                case NotificationType.Downloading:
                case NotificationType.AdHoc:
                case NotificationType.BackupProgress:
                case NotificationType.InAppBackup:
                case NotificationType.Downloaded:
                    return Resource.Drawable.drarinix_ic_stat_up_downloading;

                // Any type without a case here throws an ArgumentException with no message, so a
                // new NotificationType value needs a case before it can be shown.
                default:
                    throw new ArgumentException();
            }
        }

        protected override Uri GetDefaultSoundUri()
        {
            return new Uri.Builder().Scheme("android.resource")
                .Authority(_context.PackageName)
                .Path("/raw/" + Resource.Raw.glass)
                .Build();
        }

        public override void OnLocaleChanged()
        {
            base.OnLocaleChanged();

            // Runs after the base update so the individual notification service is refreshed for
            // the new locale as well.
            DependencyManager.Instance.Container.Resolve<IIndividualNotificationService>().OnLocaleChanged();
        }

        protected override string GetChannelId(INotificationContainer notification)
        {
            if (notification.NotificationType == NotificationType.NewMessage)
            {
                // Only new-message notifications consult the individual settings; the list is
                // fetched fresh on each call.
                var list = DependencyManager.Instance.Container.Resolve<IIndividualNotificationService>().GetAllSettings();
                var provider = list.FirstOrDefault(it => String.Equals(it.Address, notification.FromAddress, StringComparison.OrdinalIgnoreCase));

                if (provider != null)
                    return provider.Id;
            }

            // Used for non-message types and for senders with no matching setting.
            return base.GetChannelId(notification);
        }
    }
}

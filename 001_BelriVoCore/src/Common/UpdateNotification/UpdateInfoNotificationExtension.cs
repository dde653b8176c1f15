/*
 * Maps an update notification's integer Severity to an INotifyCondition, which decides whether to
 * show the update dialog and the update notification. Every condition deriving from
 * BaseNotifyCondition requires three things: its own common check, a newer VersionCode in the
 * notification than the running app, and, for the dialog only, that the user has not opted out via
 * DoNotDisplayDialogFromNextTime. Subclasses differ in the common check and in extra per-channel
 * flags read from INotifyUpdateSetting.
 */
using System;
using BelriVo.Core.Common.DataStore;
using BelriVo.Core.Common.UpdateNotification.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.Utility;

namespace BelriVo.Core.Common.UpdateNotification
{
    public static class UpdateInfoNotificationExtension
    {
        /// <summary>
        /// Severity is compared against the enum values cast to int. An unknown value falls to the
        /// default branch and yields a condition that never shows anything, just as EXPRIRED does.
        /// </summary>
        public static INotifyCondition GetNotifyCondition(this IUpdateInfoNotification notification, INotifyUpdateSetting settings)
        {
            switch (notification.Severity)
            {
                case (int)UpdateInfoNotificationSeverityType.EXPRIRED:
                    return new NotifyConditionShouldNotNotify();
                case (int)UpdateInfoNotificationSeverityType.NOTIFY_ONE_TIME:
                    return new NotifyConditionOneTime(notification, settings);
                case (int)UpdateInfoNotificationSeverityType.NOTIFY_EVERYTIME:
                    return new NotifyConditionEveryTime(notification, settings);
                case (int)UpdateInfoNotificationSeverityType.NOTIFY_EVERY_DAY:
                    return new NotifyConditionOneByDay(notification, settings);
                default:
                    return new NotifyConditionShouldNotNotify();
            }
        }

        public static int ToInt(this UpdateInfoNotificationSeverityType self)
        {
            return (int)self;
        }
    }

    public abstract class BaseNotifyCondition : INotifyCondition
    {
        protected IUpdateInfoNotification Notification { get; }
        protected INotifyUpdateSetting Settings { get; }

        protected abstract bool ShouldShowUpdateInformationCommon();

        public BaseNotifyCondition(IUpdateInfoNotification notification, INotifyUpdateSetting settings)
        {
            Notification = notification;
            Settings = settings;
        }

        /// <summary>
        /// The checks short-circuit in order, so the version code is parsed only when the
        /// subclass's common check passes.
        /// </summary>
        public virtual bool ShouldShowUpdateInformationDialog()
        {
            return ShouldShowUpdateInformationCommon() &&
                IsCurrentVersionOlderThanUpdateInformation() &&
                !Settings.DoNotDisplayDialogFromNextTime;
        }

        /// <summary>
        /// Unlike the dialog check, this ignores DoNotDisplayDialogFromNextTime, so opting out of
        /// the dialog still allows the notification.
        /// </summary>
        public virtual bool ShouldShowUpdateInformationNotification()
        {
            return ShouldShowUpdateInformationCommon() &&
                IsCurrentVersionOlderThanUpdateInformation();
        }

        protected virtual bool IsCurrentVersionOlderThanUpdateInformation()
        {
            // A strict comparison: an app version equal to the notification's VersionCode counts
            // as up to date.
            return GetVersionCode() < Notification.VersionCode;
        }

        protected virtual int GetVersionCode()
        {
            // The TryParse result is ignored. If the version string is not an integer, ret stays
            // 0, and any positive notification VersionCode then counts as newer.
            int.TryParse(new UpdateNotificationUtility().GetVersionCode(), out var ret);
            return ret;
        }
    }

    public class NotifyConditionShouldNotNotify : INotifyCondition
    {
        public bool ShouldShowUpdateInformationDialog()
        {
            return false;
        }

        public bool ShouldShowUpdateInformationNotification()
        {
            return false;
        }
    }

    public class NotifyConditionOneTime : BaseNotifyCondition
    {
        public NotifyConditionOneTime(IUpdateInfoNotification notification, INotifyUpdateSetting settings)
            : base(notification, settings)
        {
        }

        /// <summary>
        /// Adds a per-channel flag, so the dialog and the notification can each be shown once,
        /// independently of each other.
        /// </summary>
        public override bool ShouldShowUpdateInformationDialog()
        {
            return base.ShouldShowUpdateInformationDialog() && !Settings.IsNotifiedByDialog;
        }

        public override bool ShouldShowUpdateInformationNotification()
        {
            return base.ShouldShowUpdateInformationNotification() && !Settings.IsNotifiedByNotification;
        }

        protected override bool ShouldShowUpdateInformationCommon()
        {
            return true;
        }
    }

    public class NotifyConditionEveryTime : BaseNotifyCondition
    {
        public NotifyConditionEveryTime(IUpdateInfoNotification notification, INotifyUpdateSetting settings)
            : base(notification, settings)
        {
        }

        protected override bool ShouldShowUpdateInformationCommon()
        {
            // Stops showing after OK is pressed, unless the notification asks to keep notifying.
            return !Settings.IsOkButtonPressed || Notification.KeepNotifying;
        }
    }

    public class NotifyConditionOneByDay : BaseNotifyCondition
    {
        public NotifyConditionOneByDay(IUpdateInfoNotification notification, INotifyUpdateSetting settings)
            : base(notification, settings)
        {
        }

        protected override bool ShouldShowUpdateInformationCommon()
        {
            var currentTime = GetCurrentTimeMilliseconds();
            // All three must hold: not past Expires, more than a day since the last dialog, and
            // either OK not pressed or KeepNotifying set.
            return !IsNotificationExpired(currentTime) &&
                IsOneDayAfterDisplayingLastDialog(currentTime) &&
                (!Settings.IsOkButtonPressed || Notification.KeepNotifying);
        }

        protected virtual bool IsNotificationExpired(long currentTime)
        {
            var expires = GetExpiredTimeMillseconds();
            // Strictly greater, so a current time equal to the expiry still counts as not expired.
            return currentTime > expires;
        }

        protected virtual bool IsOneDayAfterDisplayingLastDialog(long currentTime)
        {
            return currentTime > GetNextDisplayingDialogTime();
        }

        protected virtual long GetCurrentTimeMilliseconds()
        {
            return DateTimeUtil.GetCurrentTimeUnixMilliseconds();
        }

        protected virtual long GetExpiredTimeMillseconds()
        {
            var time = Notification.Expires;
            // Converts to UTC before taking the DateTime, so the Unix milliseconds do not depend
            // on the offset stored in Expires.
            time = time.ToUniversalTime();
            return DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(time.DateTime);
        }

        protected virtual long GetNextDisplayingDialogTime()
        {
            // 1日 = 24 * 60 * 60 * 1000 ミリ秒
            const int oneDayInMilliseconds = 86400000;
            // Example: a dialog last shown at 1000 ms gives 86401000. Since the comparison is
            // strictly greater, showing again needs a current time of at least 86401001.
            return Settings.DateWhenDialogWasLastDisplayed + oneDayInMilliseconds;
        }
    }
}

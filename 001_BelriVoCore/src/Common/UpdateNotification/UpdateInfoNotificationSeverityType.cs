namespace BelriVo.Core.Common.UpdateNotification
{
    /// <summary>
    /// Severity type of UpdateInfoNotification.
    /// </summary>
    public enum UpdateInfoNotificationSeverityType
    {
        /// <summary>
        /// doesn't notify, and always notice that updated at Settings > About > version.
        /// </summary>
        NotNotify = 1,

        /// <summary>
        /// notify after detected updated the app, and once only for each of them at startup. At least in same day.
        /// </summary>
        OneTime = 2,

        /// <summary>
        /// notify after Foreground changed, and every time for all of them at startup, it are the updated the app.
        /// </summary>
        EveryTime = 3,

        /// <summary>
        /// notify after detected updated the app, and once only for each of them at startup, but no notify to day by day.
        /// </summary>
        OneByDay = 5,

        EXPRIRED = NotNotify,
        NOTIFY_ONE_TIME = OneTime,
        NOTIFY_EVERYTIME = EveryTime,
        NOTIFY_EVERY_DAY = OneByDay
    }
}

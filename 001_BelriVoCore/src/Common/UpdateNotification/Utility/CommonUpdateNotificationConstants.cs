/*
 * Shared update notification constants: a default interval of 90,000,000 ms, which is 25 hours,
 * and a log tag.
 */
namespace BelriVo.Core.Common.UpdateNotification.Utility
{
    public static class CommonUpdateNotificationConstants
    {
        /// <summary>
        /// デフォルトのインターバル時間。
        /// </summary>
        public const long DefaultIntervalMilliseconds = 90000000;

        public const string LogTag = "__UpdateNotification__";
    }
}

using System;

namespace BelriVo.Core.Utility
{
    /// <summary>
    /// Conversions between dates and Unix time in milliseconds, the form the store keeps dates in.
    /// </summary>
    public static class DateTimeUtil
    {
        public static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static long ConvertDateTimeToUnixTimeMilliseconds(DateTime dateTime)
        {
            return (long)(dateTime.ToUniversalTime() - UNIX_EPOCH).TotalMilliseconds;
        }

        public static DateTimeOffset ConvertUnixTimeToDateTimeOffset(long unixTimeMilliseconds, TimeZoneInfo timeZone)
        {
            return TimeZoneInfo.ConvertTime(DateTimeOffset.FromUnixTimeMilliseconds(unixTimeMilliseconds), timeZone);
        }

        public static long GetCurrentTimeUnixMilliseconds()
        {
            return ConvertDateTimeToUnixTimeMilliseconds(DateTime.UtcNow);
        }
    }
}

/*
 * Abstract clock for update scheduling that reports the current time in milliseconds and converts
 * stored times; the Unix variant returns null unchanged and passes through values it recognizes as
 * epoch milliseconds.
 */
using BelriVo.Core.Utility;
using System;

namespace BelriVo.Core.Common.UpdateNotification.Utility
{
    public abstract class TimeSource
    {
        private const int MaximumDeviceUptimeDays = 365;

        public abstract long GetCurrentTimeMilliseconds();

        public abstract long? Translate(long? millis);

        /// <summary>
        /// Anything above 365 days in milliseconds, 31,536,000,000, counts as Unix epoch time
        /// rather than a shorter span.
        /// </summary>
        protected bool IsUnixTime(long millis)
        {
            return millis > TimeSpan.FromDays(MaximumDeviceUptimeDays).TotalMilliseconds;
        }
    }

    class UnixTimeSource : TimeSource
    {
        public override long GetCurrentTimeMilliseconds()
        {
            return DateTimeUtil.GetCurrentTimeUnixMilliseconds();
        }

        public override long? Translate(long? millis)
        {
            if (!millis.HasValue) return null;
            if (IsUnixTime(millis.Value)) return millis;

            throw new NotImplementedException("TODO: Need to get boot time from here!");
        }
    }
}

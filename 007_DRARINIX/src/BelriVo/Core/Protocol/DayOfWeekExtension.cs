/*
 * Converts a DayOfWeek to a day number that starts at Sunday = 1 and runs through Saturday = 7,
 * rather than the enum's own 0-based values.
 */
using System;

namespace BelriVo.Core.Protocol
{
    internal static class DayOfWeekExtension
    {
        public static int ToInt(this DayOfWeek self)
        {
            switch (self)
            {
                case DayOfWeek.Sunday:
                    return 1;
                case DayOfWeek.Monday:
                    return 2;
                case DayOfWeek.Tuesday:
                    return 3;
                case DayOfWeek.Wednesday:
                    return 4;
                case DayOfWeek.Thursday:
                    return 5;
                case DayOfWeek.Friday:
                    return 6;
                case DayOfWeek.Saturday:
                    return 7;
                // Any value outside the seven named days, such as (DayOfWeek)9, falls back to 1,
                // the same number as Sunday.
                default:
                    return 1;
            }
        }

    }
}

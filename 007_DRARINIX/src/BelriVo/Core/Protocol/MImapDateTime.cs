using System.Runtime.InteropServices;

namespace BelriVo.Core.Protocol
{
    /// <summary>
    /// The date of a received message as the native engine gives it (month zero-based, zone in minutes).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MImapDateTime
    {
        public int Year;
        public int Month;
        public int MDay;
        public int Hour;
        public int Minute;
        public int Second;
        public int MilliSecond;
        public int TimeZone;

        public void SetParams(int year, int mon, int mday, int hour, int min, int sec, int msec, int zone)
        {
            Year = year;
            Month = mon;
            MDay = mday;
            Hour = hour;
            Minute = min;
            Second = sec;
            MilliSecond = msec;
            TimeZone = zone;
        }
    }
}

/*
 * Data holders: an empty progress marker, and a session result whose counts and period start at
 * zero and whose MsgIds starts null.
 */
namespace BelriVo.Core.Protocol
{
    public class SessionProgress
    {
    }

    public class SessionResult : ISessionResult
    {
        public ProtocolErrorCodes ErrorCodes { get; set; }

        public int TotalCount { get; set; } = 0;
        public int SuccessCount { get; set; } = 0;
        public long MsgPeriodAfter { get; set; } = 0;
        public long[] MsgIds { get; set; }
    }
}

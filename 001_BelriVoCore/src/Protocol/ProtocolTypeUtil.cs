/*
 * Converts between ProtocolType and the integers 0 to 7 in both directions with the same table.
 * Converting a value and then converting it back returns it unchanged.
 */
namespace BelriVo.Core.Protocol
{
    /// <summary>
    /// プロトコル種別
    /// </summary>
    public static class ProtocolTypeUtil
    {
        /// <summary>
        /// This is an extension on int. For example, 2.ToProtocolType() gives IMAP_SMTP and 7 gives
        /// ARCHIVED.
        /// </summary>
        public static ProtocolType ToProtocolType(this int type)
        {
            switch (type)
            {
                case 0: return ProtocolType.NULL;
                case 1: return ProtocolType.MIMAP;
                case 2: return ProtocolType.IMAP_SMTP;
                case 3: return ProtocolType.POP3_SMTP;
                case 4: return ProtocolType.EXCHANGE;
                case 5: return ProtocolType.MMS;
                case 6: return ProtocolType.SMS;
                case 7: return ProtocolType.ARCHIVED;
            }

            // Any integer outside 0 to 7, negative values included, throws ArgumentException
            // rather than returning a default.
            throw new System.ArgumentException();
        }

        internal static int FromProtocolType(ProtocolType type)
        {
            switch (type)
            {
                case ProtocolType.NULL:      return 0;
                case ProtocolType.MIMAP:     return 1;
                case ProtocolType.IMAP_SMTP: return 2;
                case ProtocolType.POP3_SMTP: return 3;
                case ProtocolType.EXCHANGE:  return 4;
                case ProtocolType.MMS:       return 5;
                case ProtocolType.SMS:       return 6;
                case ProtocolType.ARCHIVED:  return 7;
            }

            throw new System.ArgumentException();
        }

        /// <summary>
        /// Public extension form of the internal FromProtocolType; ProtocolType.IMAP_SMTP.ToInt()
        /// returns 2.
        /// </summary>
        public static int ToInt(this ProtocolType self)
        {
            return FromProtocolType(self);
        }
    }
}

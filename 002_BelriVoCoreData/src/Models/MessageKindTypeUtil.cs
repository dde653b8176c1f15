/*
 * Converts between the stored integer and MessageKindType in both directions with fixed codes 0 to
 * 3, so the stored numbers do not depend on the enum's own values. For example, 2 maps to Info and
 * Info maps back to 2, and any other input throws ArgumentException.
 */
using System;

namespace BelriVo.Core.Data.Models
{
    internal static class MessageKindTypeUtil
    {
        internal static MessageKindType ToMessageKindType(
            this int value)
        {
            switch (value)
            {
                case 0:
                    return MessageKindType.Received;
                case 1:
                    return MessageKindType.Sent;
                case 2:
                    return MessageKindType.Info;
                case 3:
                    return MessageKindType.Draft;
                default:
                    throw new ArgumentException();
            }
        }

        internal static int ToInt(this MessageKindType value)
        {
            switch (value)
            {
                case MessageKindType.Received:
                    return 0;
                case MessageKindType.Sent:
                    return 1;
                case MessageKindType.Info:
                    return 2;
                case MessageKindType.Draft:
                    return 3;
                default:
                    throw new ArgumentException();
            }
        }
    }
}

/*
 * Holds byte constants for WSP message types, with zero marking an unknown type.
 */
namespace BelriVo.Core.Protocol.Wap
{
    public static class WspMessageType
    {
        public const byte Unknown = 0x00;
        public const byte NotificationInd = 0x82;
    }
}

using System;

namespace BelriVo.Core.Protocol
{
    /// <summary>
    /// Maps the native engine's error codes (<see cref="CoreMlibError"/>) to ProtocolErrorCodes: the
    /// network and server codes keep their numbers, and the local conditions -2 to -9 become 3002 to 3009.
    /// </summary>
    internal class MImapNativeErrorCodesConverter
    {
        internal static bool IsInterrupted(int nativeErrorCode)
        {
            return nativeErrorCode == (int)CoreMlibError.CANCELED;
        }

        /// <summary>
        /// Null for a code that has no ProtocolErrorCodes value.
        /// </summary>
        internal ProtocolErrorCodes? ConverProtocolErrorCodes(int nativeErrorCode)
        {
            if (nativeErrorCode == (int)CoreMlibError.BOX_FULL)
            {
                return ProtocolErrorCodes.RECEIVE_DATA_FOLDER_FULL;
            }

            int code = nativeErrorCode < 0 ? 3000 - nativeErrorCode : nativeErrorCode;
            if (!Enum.IsDefined(typeof(ProtocolErrorCodes), code))
            {
                return null;
            }
            return (ProtocolErrorCodes)code;
        }
    }
}

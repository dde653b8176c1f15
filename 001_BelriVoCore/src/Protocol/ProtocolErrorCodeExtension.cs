/*
 * Extension methods that turn a ProtocolErrorCodes value into error data tagged as a protocol
 * error with the code's integer value, or into a message from the handler chosen for the session
 * type.
 */
using BelriVo.Core.Error;

namespace BelriVo.Core.Protocol
{
    public static class ProtocolErrorCodeExtension
    {
        public static IErrorData GetErrorData(this ProtocolErrorCodes code, ErrorLevel level, System.Exception e = null) =>
            new BaseErrorData(ErrorType.ProtocolError, level, (int) code, e);

        public static string GetErrorMessage(this ProtocolErrorCodes code, SessionType sessionType)
        {
            var errorMessageHandler = ProtocolErrorMessageHandlerFactory.GetErrorMessageHandler(sessionType);
            return errorMessageHandler.GetErrorMessageWithCode(code);
        }
    }
}

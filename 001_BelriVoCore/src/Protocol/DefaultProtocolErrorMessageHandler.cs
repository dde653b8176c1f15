/*
 * Builds user-facing protocol error messages from a code. GetErrorMessage picks the text, and
 * GetErrorMessageWithCode appends the code's number through ProtocolErrorMessageUtil. Subclasses
 * change the generic text by replacing baseErrorMessage in their constructors.
 */
using BelriVo.Core.Resources;

namespace BelriVo.Core.Protocol
{
    public class DefaultProtocolErrorMessageHandler : IProtocolErrorMessageHandler
    {
        protected string baseErrorMessage { get; set; }

        public DefaultProtocolErrorMessageHandler()
        {
            baseErrorMessage = Resources.AppCoreResources.ProtocolUnexpectedError;
        }

        public virtual string GetErrorMessageWithCode(ProtocolErrorCodes code)
        {
            string message = GetErrorMessage(code);
            // NONE yields null here, and that null is passed on without formatting a code.
            if (message == null)
            {
                return null;
            }
            int errorCodeValue = code.GetErrorData(Error.ErrorLevel.WARN).GetErrorCode();
            return ProtocolErrorMessageUtil.GetErrorCodeText(message, errorCodeValue);
        }

        public virtual string GetErrorMessage(ProtocolErrorCodes code)
        {
            if (code == ProtocolErrorCodes.NONE)
            {
                return null;
            }

            // RECEIVE_GENERAL is checked before the base text is used, so it keeps its own fixed
            // message in every subclass too.
            var specifiedMessage = GetSpecifiedErrorMessageIfNeeded(code);
            if (specifiedMessage != null)
            {
                return specifiedMessage;
            }

            // Other codes use the base text, extended with a reason or a result when the code has
            // additional detail.
            return ProtocolErrorMessageUtil.AddErrorDetailMessageIfNeeded(baseErrorMessage, code);
        }

        private string GetSpecifiedErrorMessageIfNeeded(ProtocolErrorCodes code)
        {
            if (code == ProtocolErrorCodes.RECEIVE_GENERAL)
            {
                return AppCoreResources.ProtocolReceiveGeneralErrorMessage;
            }

            return null;
        }
    }
}

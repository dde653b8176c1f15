/*
 * Maps a ProtocolErrorCodes value to display text, either with or without the code.
 */
namespace BelriVo.Core.Protocol {
    public interface IProtocolErrorMessageHandler {
		string GetErrorMessageWithCode(ProtocolErrorCodes errorCode);
		string GetErrorMessage(ProtocolErrorCodes code);
	}
}

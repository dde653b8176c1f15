/*
 * A set of outgoing-mail checks for one protocol. There is one IInputChecker each for address
 * count, address size, address validity, subject size, body size, attachment count, attachment
 * size and attachment name size. CheckSentMailInputAsync checks a whole message.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;

namespace BelriVo.Core.Common.Behavior {
	public interface ISentMailInputCheckBehavior {

		ProtocolType ProtocolType { get; }

		IInputChecker GetAddressCountChecker();
		IInputChecker GetAddressSizeChecker();
		IInputChecker GetAddressChecker();
		IInputChecker GetSubjectSizeChecker();
		IInputChecker GetBodySizeChecker();
		IInputChecker GetAttachmentCountChecker();
		IInputChecker GetAttachmentSizeChecker();
		IInputChecker GetAttachmentNameSizeChecker();

		System.Threading.Tasks.Task<ISentMailInputCheckResult> CheckSentMailInputAsync(IMessage message);
	}
}

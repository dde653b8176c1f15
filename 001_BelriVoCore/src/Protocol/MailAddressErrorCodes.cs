/*
 * Address error codes starting at 1, so zero names no member.
 */
namespace BelriVo.Core.Protocol {
	public enum MailAddressErrorCodes {
		MailAddressRfcError = 1,
		MailAddressOverLimitError = 2,
		MailAddressBlankError = 3,
	}
}

/*
 * The outcome of an outgoing-mail check: a code and its text.
 */
namespace BelriVo.Core.Common.Behavior {
	public interface ISentMailInputCheckResult
	{
		SentMailInputErrorCode ErrorCode { get; }
		string ErrorText { get; }
	}
	/// <summary>
	/// Values run from OK = 0 to AttachmentCountOver = 5, then AttachmentNameSizeOver = 7 and
	/// InvalidAddress = 8, so 6 has no name.
	/// </summary>
	public enum SentMailInputErrorCode
	{
		OK,
		AddressCountOver,
		AddressSizeOver,
		SubjectSizeOver,
		BodySizeOver,
		AttachmentCountOver,
		AttachmentNameSizeOver = 7,
		InvalidAddress,
	}
}

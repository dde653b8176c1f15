/*
 * Two kinds of extra error detail: with a reason or with a result.
 */
namespace BelriVo.Core.Protocol {
	public enum AdditionalErrorDetailType {
		WithReason,
		WithResult,
	}
}

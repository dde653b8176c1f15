/*
 * Result of IAddressValidator checks; Ok is an alias of Valid, which is zero.
 */
namespace BelriVo.Core.Protocol {
	public enum AddressValidatedResult {
		Valid,
		Blank,
		OverMaxLength,
		MisMatchAddressPattern,
		MisMatchDomainPattern,
		Ok = Valid,
	}
}

/*
 * Validates addresses and domains into AddressValidatedResult values, exposes the byte limit, and
 * normalizes addresses.
 */
namespace BelriVo.Core.Protocol {
	public interface IAddressValidator {
		int MaxAddressBytes { get; }
		AddressValidatedResult ValidateAddress(string address);
		AddressValidatedResult ValidateDomain(string domain);
		string Normalize(string address);
	}
}

using BelriVo.Core.Protocol;
using Xunit;

namespace DRARINIX.Tests
{
    /// <summary>Address checks through the factory the container holds, as the composer and account pages use it.</summary>
    public class AddressValidationTests : IClassFixture<AppStart>
    {
        public AddressValidationTests(AppStart app) { }

        [Theory]
        [InlineData(ProtocolType.IMAP_SMTP, "user.name+tag@mail.example.com", AddressValidatedResult.Valid)]
        [InlineData(ProtocolType.IMAP_SMTP, "user@[192.168.0.1]", AddressValidatedResult.Valid)]
        [InlineData(ProtocolType.IMAP_SMTP, "", AddressValidatedResult.Blank)]
        [InlineData(ProtocolType.IMAP_SMTP, "user.example.com", AddressValidatedResult.MisMatchAddressPattern)]
        [InlineData(ProtocolType.IMAP_SMTP, "user@exa mple.com", AddressValidatedResult.MisMatchAddressPattern)]
        [InlineData(ProtocolType.SMS, "(555) 123-4567", AddressValidatedResult.Valid)]
        [InlineData(ProtocolType.SMS, "hello", AddressValidatedResult.MisMatchAddressPattern)]
        public void ValidateAddress_FollowsTheProtocolsRules(ProtocolType type, string address, AddressValidatedResult expected)
        {
            Assert.Equal(expected, AddressValidatorFactory.Instance.Get(type).ValidateAddress(address));
        }

        [Fact]
        public void ValidateAddress_RejectsAnEmailAddressOver256Characters()
        {
            var validator = AddressValidatorFactory.Instance.Get(ProtocolType.IMAP_SMTP);
            var local = new string('a', 256 - "@example.com".Length);

            Assert.Equal(AddressValidatedResult.Valid, validator.ValidateAddress(local + "@example.com"));
            Assert.Equal(AddressValidatedResult.OverMaxLength, validator.ValidateAddress(local + "a@example.com"));
        }

        [Fact]
        public void ValidateDomain_WantsALeadingAt()
        {
            var validator = AddressValidatorFactory.Instance.Get(ProtocolType.IMAP_SMTP);

            Assert.Equal(AddressValidatedResult.Valid, validator.ValidateDomain("@example.com"));
            Assert.Equal(AddressValidatedResult.MisMatchDomainPattern, validator.ValidateDomain("example.com"));
        }
    }
}

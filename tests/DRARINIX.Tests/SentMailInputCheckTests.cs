using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core;
using BelriVo.Core.Common.Behavior;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Protocol;
using Unity;
using Xunit;

namespace DRARINIX.Tests
{
    /// <summary>The check the composer runs before sending, on a message built as the composer builds it, for the account the user made.</summary>
    public class SentMailInputCheckTests : IClassFixture<MailAccount>
    {
        public SentMailInputCheckTests(MailAccount app) { }

        private static string AddressOfLength(int length) => new string('a', length - "@example.com".Length) + "@example.com";

        [Theory]
        [InlineData(30, 64, SentMailInputErrorCode.OK)]                 // both limits reached, not passed
        [InlineData(31, 20, SentMailInputErrorCode.AddressCountOver)]   // To + Cc + Bcc counted together
        [InlineData(1, 65, SentMailInputErrorCode.AddressSizeOver)]
        [InlineData(1, 0, SentMailInputErrorCode.InvalidAddress)]       // "not-an-address"
        [InlineData(0, 20, SentMailInputErrorCode.InvalidAddress)]      // no recipient at all
        public async Task CheckSentMailInputAsync_ReportsTheFirstBrokenRule(int recipients, int addressLength, SentMailInputErrorCode expected)
        {
            var account = (await new AccountManager().GetAllAccountAsync()).Single(); // the IMAP account made through the form
            var builder = new LocalMessageBuilder(account).Subject("Subject").BodyData("Body");
            for (int i = 0; i < recipients; i++)
            {
                var address = new MailAddressBuilder().Address(addressLength == 0 ? "not-an-address" : AddressOfLength(addressLength)).Build();
                _ = (i % 3) switch { 0 => builder.AddTo(address), 1 => builder.AddCc(address), _ => builder.AddBcc(address) };
            }

            var behavior = DependencyManager.Instance.Container.Resolve<IAccountBehaviorResolver>().Resolve(account).SentMailInputCheckBehavior;
            var result = await behavior.CheckSentMailInputAsync(builder.Build());

            Assert.Equal(expected, result.ErrorCode);
            Assert.Equal(expected == SentMailInputErrorCode.OK, string.IsNullOrEmpty(result.ErrorText));
        }
    }
}

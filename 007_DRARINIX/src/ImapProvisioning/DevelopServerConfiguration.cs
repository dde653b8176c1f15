/*
 * Supplies the test-environment endpoints: a test base URI, plus login and line-switch URIs whose
 * targeturl query points back to this BaseUri joined with AuIdAuthPath, and one HTTP auth entry.
 * The user agent is not stored: each read of UserAgent resolves IServerConfigurationUtil from the
 * DependencyManager container again.
 */
using System.Collections.Generic;
using BelriVo.Core.Dependency;
using Unity;

namespace DRARINIX.ImapProvisioning
{
    public class DevelopServerConfiguration : ServerConfiguration
    {
        public override bool IsDevelopment => true;
        public override string UserAgent => GenerateUserAgent();
        public override string BaseUri => "https://test.mailsettings.example/";

        public override string LoginWithOtherIdUri =>
            "https://test.login.idservice.example/net/vw/cca_lg_eu_net/login?targeturl=https://test.mailsettings.example/ap/auid&atloginseq=off";

        public override string SwitchLineUri =>
            "https://test.id.idservice.example/selline/index.html?targeturl=https://test.mailsettings.example/ap/auid";
            
        public override string GenerateUserAgent()
        {
            return DependencyManager.Instance.Container
                .Resolve<IServerConfigurationUtil>()
                .GenerateUserAgent();
        }

        /// <summary>
        /// Single credential entry, whose host is the host of SwitchLineUri.
        /// </summary>
        public override IEnumerable<HttpAuthInfo> HttpAuthInfos { get; } =
            new HttpAuthInfo[] { new HttpAuthInfo("test.id.idservice.example", "YOUR_USERNAME", "YOUR_PASSWORD") };
    }
}

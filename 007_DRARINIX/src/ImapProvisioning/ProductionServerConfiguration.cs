/*
 * Supplies the live endpoints. As in the development configuration, the targeturl query of both
 * login URIs is this BaseUri joined with AuIdAuthPath, so the two must agree if either changes.
 */
using System.Collections.Generic;
using BelriVo.Core.Dependency;
using Unity;

namespace DRARINIX.ImapProvisioning
{
    public class ProductionServerConfiguration : ServerConfiguration
    {
        public override bool IsDevelopment => false;
        /// <summary>
        /// Recomputed on each read by resolving IServerConfigurationUtil from the container.
        /// </summary>
        public override string UserAgent => GenerateUserAgent();
        public override string BaseUri => "https://mailsettings.example/";

        public override string LoginWithOtherIdUri =>
            "https://login.idservice.example/net/vw/cca_lg_eu_net/login?targeturl=https://mailsettings.example/ap/auid&atloginseq=off";

        public override string SwitchLineUri =>
            "https://id.idservice.example/selline/index.html?targeturl=https://mailsettings.example/ap/auid";

        public override string GenerateUserAgent()
        {
            return DependencyManager.Instance.Container
                .Resolve<IServerConfigurationUtil>()
                .GenerateUserAgent();
        }

        /// <summary>
        /// Empty, so no host gets HTTP credentials here.
        /// </summary>
        public override IEnumerable<HttpAuthInfo> HttpAuthInfos { get; } =
            new HttpAuthInfo[] { };
    }
}

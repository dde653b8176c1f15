/*
 * Internal fallback configuration that points every URI at localhost, returns an empty user agent
 * without touching the container, and has no HTTP auth entries; SettingUri thus resolves under
 * localhost with path ap/mailset.
 */
using System.Collections.Generic;

namespace DRARINIX.ImapProvisioning
{
    class NullServerConfiguration : ServerConfiguration
    {
        public override string BaseUri => "http://localhost";

        public override bool IsDevelopment => false;
        public override string UserAgent => GenerateUserAgent();
        public override string LoginWithOtherIdUri => "http://localhost";
        public override string SwitchLineUri => "http://localhost";

        public override string GenerateUserAgent()
        {
            return "";
        }

        public override IEnumerable<HttpAuthInfo> HttpAuthInfos { get; } = new HttpAuthInfo[0];
    }
}

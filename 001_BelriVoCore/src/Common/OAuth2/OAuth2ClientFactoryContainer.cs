using System.Collections.Generic;

namespace BelriVo.Core.Common.OAuth2
{
    /// <summary>
    /// The OAuth2 client factories by service type; each call gives a new client.
    /// </summary>
    public class OAuth2ClientFactoryContainer
    {
        readonly Dictionary<string, IOAuth2ClientFactory> _factories;

        public OAuth2ClientFactoryContainer(Dictionary<string, IOAuth2ClientFactory> factories)
        {
            _factories = factories;
        }

        /// <summary>
        /// An unknown service type gives null.
        /// </summary>
        public IOAuth2Client GetOAuth2Client(string serviceType)
        {
            return serviceType != null && _factories.TryGetValue(serviceType, out var factory) ? factory.GetNewInstance() : null;
        }
    }
}

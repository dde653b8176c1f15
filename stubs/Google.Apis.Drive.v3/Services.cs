// Stand-in for Google.Apis.Services, Google.Apis.Http, Google.Apis.Auth.OAuth2 and Google.GoogleApiException:
// not the real library; the service set-up (application name, the signed-in user's access token) and the
// error a request raises.
using System;

namespace Google
{
    public class GoogleApiException : Exception
    {
        public GoogleApiException(string serviceName, string message) : base(message)
        {
            ServiceName = serviceName;
        }

        public string ServiceName { get; }
    }
}

namespace Google.Apis.Http
{
    public interface IConfigurableHttpClientInitializer
    {
    }
}

namespace Google.Apis.Auth.OAuth2
{
    public class GoogleCredential : Google.Apis.Http.IConfigurableHttpClientInitializer
    {
        GoogleCredential(string accessToken)
        {
            AccessToken = accessToken;
        }

        internal string AccessToken { get; }

        public static GoogleCredential FromAccessToken(string accessToken) => new GoogleCredential(accessToken);
    }
}

namespace Google.Apis.Services
{
    public abstract class BaseClientService : IDisposable
    {
        protected BaseClientService(Initializer initializer)
        {
            ApplicationName = initializer.ApplicationName;
            HttpClientInitializer = initializer.HttpClientInitializer;
        }

        public string ApplicationName { get; }

        public Google.Apis.Http.IConfigurableHttpClientInitializer HttpClientInitializer { get; }

        public abstract string Name { get; }

        public virtual void Dispose()
        {
        }

        public class Initializer
        {
            public string ApplicationName { get; set; }
            public Google.Apis.Http.IConfigurableHttpClientInitializer HttpClientInitializer { get; set; }
        }
    }
}

// Stand-in for Google's OAuth2 token endpoint (www.googleapis.com/oauth2/v4/token, oauth2.googleapis.com/token), which
// can't be reached from here: the authenticator's requests to it are answered on this machine; an authorization code
// (which Google's sign-in page in the browser gives) is exchanged for a new access token. Other requests go out as they are.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Auth
{
    internal sealed class GoogleTokenEndpoint : DelegatingHandler
    {
        public GoogleTokenEndpoint() : base(new HttpClientHandler())
        {
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var url = request.RequestUri;
            if (request.Method != HttpMethod.Post || !(url.Host == "www.googleapis.com" && url.AbsolutePath.StartsWith("/oauth2/") || url.Host == "oauth2.googleapis.com")
                || !url.AbsolutePath.EndsWith("/token"))
                return await base.SendAsync(request, cancellationToken);
            var form = new Dictionary<string, string>();
            foreach (var pair in (await request.Content.ReadAsStringAsync()).Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var p = pair.Split('=', 2);
                form[WebUtility.UrlDecode(p[0])] = p.Length > 1 ? WebUtility.UrlDecode(p[1]) : "";
            }
            var granted = form.GetValueOrDefault("grant_type") == "authorization_code" && !string.IsNullOrEmpty(form.GetValueOrDefault("code"));
            var answer = granted
                ? new Dictionary<string, object> { ["access_token"] = Guid.NewGuid().ToString("N"), ["token_type"] = "Bearer", ["expires_in"] = 3600 }
                : new Dictionary<string, object> { ["error"] = "invalid_grant" };
            return new HttpResponseMessage(granted ? HttpStatusCode.OK : HttpStatusCode.BadRequest)
            {
                Content = new StringContent(JsonSerializer.Serialize(answer), System.Text.Encoding.UTF8, "application/json"),
            };
        }
    }
}

using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using BelriVo.Core.Utility;
using Newtonsoft.Json.Linq;
using Xamarin.Auth;

namespace BelriVo.Core.Common.OAuth2
{
    using Account = Xamarin.Auth.Account;
    /// <summary>
    /// OAuth2 クライアントの基底クラス: サインインはブラウザで行い、リダイレクトは
    /// AuthenticationState.Authenticator に渡される。
    /// </summary>
    public abstract class AbstractOAuth2Client : IOAuth2Client
    {
        static readonly HttpClient Http = new HttpClient();
        OAuth2Authenticator _authenticator;

        protected AbstractOAuth2Client(string clientId, string clientSecret, string redirectUrl)
        {
            ClientId = clientId;
            ClientSecret = clientSecret;
            RedirectUrl = new Uri(redirectUrl);
        }

        public abstract string ServiceName { get; }
        public abstract string DisplayName { get; }
        public abstract Uri UserInfoUri { get; }
        public virtual string ClientId { get; set; }
        public abstract string Scope { get; }
        protected virtual string ClientSecret { get; set; }
        protected abstract Uri AuthorizeUri { get; }
        protected virtual Uri RedirectUrl { get; set; }
        protected abstract Uri AccessTokenUrl { get; }

        protected abstract OAuth2LoginResponse OnAuthenticationCompletedInternal(object sender, AuthenticatorCompletedEventArgs e);

        protected abstract OAuth2LoginResponse OnAuthenticationErrorInternal(object sender, AuthenticatorErrorEventArgs e);

        public async Task<OAuth2LoginResponse> LoginAsync()
        {
            var result = new TaskCompletionSource<OAuth2LoginResponse>();
            _authenticator = new OAuth2Authenticator(ClientId, ClientSecret, Scope, AuthorizeUri, RedirectUrl, AccessTokenUrl, null, true);
            _authenticator.Completed += (sender, e) => result.TrySetResult(OnAuthenticationCompletedInternal(sender, e));
            _authenticator.Error += (sender, e) => result.TrySetResult(OnAuthenticationErrorInternal(sender, e));
            AuthenticationState.Authenticator = _authenticator;
            new DeviceWrapper().OpenUri(await _authenticator.GetInitialUrlAsync());
            return await result.Task;
        }

        public async Task<(string accessToken, DateTime expiresIn)> RequestAccessTokenFromRefreshTokenAsync(string refreshToken)
        {
            var form = new Dictionary<string, string> { ["grant_type"] = "refresh_token", ["refresh_token"] = refreshToken, ["client_id"] = ClientId };
            if (!string.IsNullOrEmpty(ClientSecret))
            {
                form["client_secret"] = ClientSecret;
            }
            using (var response = await Http.PostAsync(AccessTokenUrl, new FormUrlEncodedContent(form)))
            {
                var json = JObject.Parse(await response.Content.ReadAsStringAsync());
                return ((string)json["access_token"], DateTime.Now.AddSeconds((double?)json["expires_in"] ?? 0));
            }
        }

        public async Task<OAuth2UserInfoResponse> RequestUserInfoAsyncTask(Uri userInfoUri, Account account)
        {
            using (var request = new HttpRequestMessage(HttpMethod.Get, userInfoUri))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", account.Properties["access_token"]);
                using (var response = await Http.SendAsync(request))
                {
                    var json = JObject.Parse(await response.Content.ReadAsStringAsync());
                    return new OAuth2UserInfoResponse { UserInfo = new OAuth2UserInfo { Email = (string)json["email"] } };
                }
            }
        }

        public virtual void Dispose()
        {
            if (AuthenticationState.Authenticator == _authenticator)
            {
                AuthenticationState.Authenticator = null;
            }
            _authenticator = null;
        }
    }
}

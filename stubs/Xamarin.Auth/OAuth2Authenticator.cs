// Stand-in for Xamarin.Auth (OAuth2Authenticator and its event args): not the real library; the
// authorization-code flow: builds the authorize URL, takes the browser's redirect, exchanges the code at
// the token URL over HTTP and reports the account (token response as its properties) or the error.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Auth
{
    public class AuthenticatorCompletedEventArgs : EventArgs
    {
        public AuthenticatorCompletedEventArgs(Account account)
        {
            Account = account;
        }

        public Account Account { get; }

        public bool IsAuthenticated => Account != null;
    }

    public class AuthenticatorErrorEventArgs : EventArgs
    {
        public AuthenticatorErrorEventArgs(string message, Exception exception = null)
        {
            Message = message;
            Exception = exception;
        }

        public string Message { get; }

        public Exception Exception { get; }
    }

    public delegate Task<string> GetUsernameAsyncFunc(IDictionary<string, string> accountProperties);

    public class OAuth2Authenticator
    {
        static readonly HttpClient Http = new HttpClient(new GoogleTokenEndpoint());

        readonly string _clientId;
        readonly string _clientSecret;
        readonly string _scope;
        readonly Uri _authorizeUrl;
        readonly Uri _redirectUrl;
        readonly Uri _accessTokenUrl;
        readonly GetUsernameAsyncFunc _getUsernameAsync;
        readonly string _state = Guid.NewGuid().ToString("N");

        public OAuth2Authenticator(string clientId, string clientSecret, string scope, Uri authorizeUrl, Uri redirectUrl,
            Uri accessTokenUrl, GetUsernameAsyncFunc getUsernameAsync = null, bool isUsingNativeUI = false)
        {
            _clientId = clientId;
            _clientSecret = clientSecret;
            _scope = scope;
            _authorizeUrl = authorizeUrl;
            _redirectUrl = redirectUrl;
            _accessTokenUrl = accessTokenUrl;
            _getUsernameAsync = getUsernameAsync;
            IsUsingNativeUI = isUsingNativeUI;
        }

        public bool IsUsingNativeUI { get; }

        public event EventHandler<AuthenticatorCompletedEventArgs> Completed;

        public event EventHandler<AuthenticatorErrorEventArgs> Error;

        public Task<Uri> GetInitialUrlAsync()
        {
            var query = Encode(new Dictionary<string, string>
            {
                ["client_id"] = _clientId,
                ["redirect_uri"] = _redirectUrl.AbsoluteUri,
                ["response_type"] = "code",
                ["scope"] = _scope,
                ["state"] = _state,
            });
            return Task.FromResult(new Uri(_authorizeUrl.AbsoluteUri + (_authorizeUrl.Query.Length > 0 ? "&" : "?") + query));
        }

        /// <summary>The redirect reached: an error or a code, which is exchanged for tokens.</summary>
        public virtual async void OnPageLoading(Uri url)
        {
            var values = Parse(url.Query);
            if (values.TryGetValue("error", out var error))
            {
                OnError(error);
                return;
            }
            if (values.TryGetValue("state", out var state) && state != _state)
            {
                OnError("The redirect carried another request's state.");
                return;
            }
            if (!values.TryGetValue("code", out var code))
            {
                OnError("The redirect carried no authorization code.");
                return;
            }
            try
            {
                var tokens = await RequestAccessTokenAsync(code);
                if (tokens.TryGetValue("error", out var tokenError))
                    OnError(tokenError);
                else
                {
                    var username = _getUsernameAsync == null ? "" : await _getUsernameAsync(tokens);
                    Completed?.Invoke(this, new AuthenticatorCompletedEventArgs(new Account(username, tokens)));
                }
            }
            catch (Exception ex)
            {
                OnError(ex);
            }
        }

        public async Task<IDictionary<string, string>> RequestAccessTokenAsync(string code)
        {
            var form = new Dictionary<string, string>
            {
                ["grant_type"] = "authorization_code",
                ["code"] = code,
                ["redirect_uri"] = _redirectUrl.AbsoluteUri,
                ["client_id"] = _clientId,
            };
            if (!string.IsNullOrEmpty(_clientSecret))
                form["client_secret"] = _clientSecret;
            using var response = await Http.PostAsync(_accessTokenUrl, new FormUrlEncodedContent(form));
            var json = JsonDocument.Parse(await response.Content.ReadAsStringAsync());
            return json.RootElement.EnumerateObject().ToDictionary(p => p.Name,
                p => p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText());
        }

        public virtual void OnError(string message)
        {
            Error?.Invoke(this, new AuthenticatorErrorEventArgs(message));
        }

        public virtual void OnError(Exception exception)
        {
            Error?.Invoke(this, new AuthenticatorErrorEventArgs(exception.Message, exception));
        }

        static string Encode(IDictionary<string, string> values) =>
            string.Join("&", values.Where(v => v.Value != null).Select(v => Uri.EscapeDataString(v.Key) + "=" + Uri.EscapeDataString(v.Value)));

        static Dictionary<string, string> Parse(string query) =>
            query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split('=', 2))
                .ToDictionary(p => Uri.UnescapeDataString(p[0]), p => p.Length > 1 ? Uri.UnescapeDataString(p[1].Replace('+', ' ')) : "");
    }
}

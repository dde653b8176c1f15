using Xamarin.Auth;

namespace BelriVo.Core.Common.OAuth2
{
    /// <summary>
    /// The OAuth2 sign-in in flight: the authenticator that the browser's redirect is handed to.
    /// </summary>
    public static class AuthenticationState
    {
        public static OAuth2Authenticator Authenticator { get; set; }
    }
}

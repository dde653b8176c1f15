/*
 * Configures an OAuth2 client for Google Drive with fixed authorize, token and user-info endpoints
 * and the drive.file scope. It turns the authenticator's completion and error events into
 * OAuth2LoginResponse values. Only a client id and a redirect URL are supplied, and the base
 * receives null as the client secret.
 */
using BelriVo.Core.Common.OAuth2;
using Xamarin.Auth;
using BelriVo.Core.Resources;

namespace DRARINIX.OAuth2
{
    /// <summary>
    /// KDDIの仕定義に従って、<see cref="IOAuth2Client"/>の実装
    /// </summary>
    public class GoogleDriveOAuth2Client : AbstractOAuth2Client
    {
        private const string LogTag = "GoogleDriveOAuth2Client";

        public override string ServiceName => "google_drive";
        public override string DisplayName => "GoogleDrive";
        public override System.Uri UserInfoUri => new System.Uri("https://www.googleapis.com/oauth2/v2/userinfo");
        public override string ClientId { get; set; }
        protected override string ClientSecret { get; set; }
        public override string Scope => "https://www.googleapis.com/auth/drive.file";
        protected override System.Uri AuthorizeUri => new System.Uri("https://accounts.google.com/o/oauth2/v2/auth");
        protected override System.Uri RedirectUrl { get; set; }
        protected override System.Uri AccessTokenUrl => new System.Uri("https://www.googleapis.com/oauth2/v4/token");

        public GoogleDriveOAuth2Client(string clientId, string redirectUrl) : base(clientId, null, redirectUrl)
        {
        }


        protected override OAuth2LoginResponse OnAuthenticationCompletedInternal(object sender, AuthenticatorCompletedEventArgs e)
        {
            // Passes the event's own IsAuthenticated flag; the core method also accepts a flag
            // given directly by code within this assembly.
            return OnAuthenticationCompletedCore(sender, e, e.IsAuthenticated);
        }
        internal OAuth2LoginResponse OnAuthenticationCompletedCore(object sender, AuthenticatorCompletedEventArgs e, bool isAuthenticated)
        {
            OAuth2LoginResponse response;
            // Success carries an empty message and the authenticated account; failure carries the
            // shared failure message and no account.
            if (isAuthenticated)
            {
                response = new OAuth2LoginResponse(OAuth2ResponseCode.Success, "", e.Account);
            }
            else
            {
                response = new OAuth2LoginResponse(OAuth2ResponseCode.Fail, AppCoreResources.OAuth2AuthenticatorFailedMessage, null);
            }
            return response;
        }

        protected override OAuth2LoginResponse OnAuthenticationErrorInternal(object sender, AuthenticatorErrorEventArgs e)
        {
            return OnAuthenticationErrorCore(sender, e);
        }

        internal OAuth2LoginResponse OnAuthenticationErrorCore(object sender, AuthenticatorErrorEventArgs e)
        {
            // Errors return the event's message with no account.
            return new OAuth2LoginResponse(OAuth2ResponseCode.Error, e.Message, null);
        }

        #region IDisposable Support

        public override void Dispose()
        {
            base.Dispose();
        }

        ~GoogleDriveOAuth2Client()
        {
        }

        #endregion
    }
}

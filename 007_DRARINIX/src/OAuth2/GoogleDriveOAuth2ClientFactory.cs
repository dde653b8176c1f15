/*
 * Holds one client id and redirect URL, and builds a new GoogleDriveOAuth2Client from them on each
 * GetNewInstance call.
 */
using BelriVo.Core.Common.OAuth2;

namespace DRARINIX.OAuth2
{
    /// <summary>
    /// Google Drive 用OAuth2接続用クライアントファクトリ
    /// </summary>
    public class GoogleDriveOAuth2ClientFactory : IOAuth2ClientFactory
    {
        private string ClientId { get; }
        private string RedirectUrl { get; }

        public GoogleDriveOAuth2ClientFactory(string clientId, string redirectUrl)
        {
            ClientId = clientId;
            RedirectUrl = redirectUrl;
        }

        public IOAuth2Client GetNewInstance()
        {
            return new GoogleDriveOAuth2Client(ClientId, RedirectUrl);
        }
    }
}

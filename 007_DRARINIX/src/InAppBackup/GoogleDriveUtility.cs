using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Common.OAuth2;
using BelriVo.Core.Dependency;
using BelriVo.Core.Utility;
using DRARINIX.OAuth2;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Drive.v3;
using Google.Apis.Services;
using Unity;

namespace DRARINIX.InAppBackup
{
    /// <summary>
    /// Sign-in to Google Drive through the "google_drive" OAuth2 client, with the account kept in
    /// OAuth2AccountStore.
    /// </summary>
    public static class GoogleDriveUtility
    {
        private const string ServiceId = "google_drive";

        public static async Task<OAuth2ResponseCode> LoginAsync()
        {
            using (var client = DependencyManager.Instance.Container.Resolve<OAuth2ClientFactoryContainer>().GetOAuth2Client(ServiceId))
            {
                var response = await client.LoginAsync();
                if (response.OAuth2Account != null)
                {
                    await OAuth2AccountStore.SaveAsync(response.OAuth2Account, ServiceId);
                }
                return response.ResultCode;
            }
        }

        /// <summary>
        /// True while no account is signed in or the analytics consent still has to be asked.
        /// </summary>
        public static async Task<bool> IsNeedAuthenticationOrAnalyticsConsent()
        {
            if (!(await OAuth2AccountStore.FindAccountsForServiceAsync(ServiceId)).Any())
            {
                return true;
            }
            var status = await new AgreementVersionCodeManager().GetAnalyticsConsentStatusAsync();
            return status != AgreementVersionCodeManager.AnalyticsConsentStatus.NoConsent;
        }

        /// <summary>
        /// Null when no account is signed in.
        /// </summary>
        public static async Task<IGoogleDriveServiceManager> GetServiceManagerAsync()
        {
            var account = (await OAuth2AccountStore.FindAccountsForServiceAsync(ServiceId)).FirstOrDefault();
            if (account == null)
            {
                return null;
            }
            account.Properties.TryGetValue("access_token", out var accessToken);
            var service = new DriveService(new BaseClientService.Initializer
            {
                ApplicationName = "DRARINIX",
                HttpClientInitializer = GoogleCredential.FromAccessToken(accessToken),
            });
            return new GoogleDriveServiceManager(service);
        }
    }
}

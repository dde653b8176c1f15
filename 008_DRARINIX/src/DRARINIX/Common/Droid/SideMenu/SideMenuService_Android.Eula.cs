using BelriVo.Core;

namespace DRARINIX.Common.Droid.SideMenu
{
    public partial class SideMenuService_Android
    {
        private const string EulaBaseUrl = "https://www.mobile-carrier.example/mobile/service/smartphone/communication/email/mailapp/eula/";

        /// <summary>
        /// One EULA page serves every account, so the accounts are not consulted.
        /// </summary>
        public string GetEulaUrl(AccountManager accountManager)
        {
            return EulaBaseUrl;
        }
    }
}

using BelriVo.Core;
using BelriVo.Core.Common.Utility;
using DRARINIX.Common.Account;

namespace DRARINIX.Extensions
{
    public static class AccountManagerExtension
    {
        /// <summary>
        /// Whether account is the primary account of <see cref="DrarinixAccountManager.GetPrimaryAccountAsync"/>.
        /// </summary>
        public static bool IsPrimaryAccount(this AccountManager accountManager, IAccount account)
        {
            var primaryAccount = TaskUtil.GetResult(() => accountManager.GetPrimaryAccountAsync());
            return account != null && primaryAccount?.AccountId == account.AccountId;
        }
    }
}

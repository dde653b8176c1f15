/*
 * Reports the app as in use once the account manager returns at least one account, taking the
 * async lookup's result through TaskUtil.GetResult.
 */
using BelriVo.Core;
using BelriVo.Core.Common.Utility;
using System.Linq;


namespace DRARINIX.GooglePlay.Utility
{
    internal class AppIsInUseCheck : IAppIsInUseCheck
    {
        public bool HasUserStartedUsing()
        {
            var accounts = TaskUtil.GetResult(() => (new BelriVo.Core.AccountManager()).GetAllAccountAsync());
            return accounts.Any();
        }
    }
}

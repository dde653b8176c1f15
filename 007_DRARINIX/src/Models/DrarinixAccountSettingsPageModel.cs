/*
 * Decides whether the account settings page may add an account. More accounts are allowed while
 * fewer than five non-Gdrive accounts exist, and adding is refused whenever
 * DrarinixAccountManager.HasAddressPortableAccountAsync reports true.
 */
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core;
using BelriVo.Core.UI.Models;
using DRARINIX.Common.Account;

namespace DRARINIX.Models
{
    public class DrarinixAccountSettingsPageModel : AccountSettingsPageModel
    {
        private const int MAXIMUM_ACCOUNT = 5;

        public DrarinixAccountSettingsPageModel() 
        {
        }

        public override async Task<bool> CanAddMoreAccount()
        {
            // Example: four non-Gdrive accounts plus two Gdrive ones count as 4, which is below 5,
            // so adding is allowed.
            return (await new AccountManager().GetAllAccountAsync()).Count(a => a.ProtocolType != BelriVo.Core.Protocol.ProtocolType.Gdrive) < MAXIMUM_ACCOUNT;
        }

        public override async Task<bool> CanAddAccountAsync()

        {
            return !await DrarinixAccountManager.HasAddressPortableAccountAsync(new AccountManager());
        }
    }
}

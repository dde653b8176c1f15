/*
 * Creates, finds and updates accounts through AccountManager. The overloads that take a manager
 * allow one to be supplied, while the parameterless ones build a new AccountManager on each call.
 * Null arguments make the create and lookup methods return null instead of calling the manager.
 */
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core;
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;

namespace DRARINIX.Models
{
    public class MimapAccountCreatePageModel : IMimapAccountCreatePageModel
    {
        private const string LOG_TAG = nameof(MimapAccountCreatePageModel);

        public MimapAccountCreatePageModel()
        {
        }

        public async Task<IAccount> CreateAccount(IAccount account)
        {
            return await CreateAccount(new AccountManager(), account);
        }

        public async Task<IAccount> CreateAccount(AccountManager accountManager, IAccount account)
        {
            if (accountManager == null || account == null)
            {
                return null;
            }
            return await accountManager.CreateAccountAsync(account);
        }

        public async Task<IAccount> GetMimapAccount()
        {
            return await GetMimapAccount(new AccountManager());
        }

        public async Task<IAccount> GetMimapAccount(AccountManager accountManager)
        {
            if (accountManager == null)
            {
                return null;
            }
            // Returns the last Mimap account in the list, or null when none exists.
            return (await accountManager.GetAllAccountAsync()).LastOrDefault(arg => arg.ProtocolType == ProtocolType.Mimap);
        }

        public async Task<IAccount> UpdateAccount(IAccount account, bool resetUid)
        {
            // When resetUid is true, the stored Mimap user info is reset before the account update
            // is saved.
            if (resetUid)
            {
                MImapStore store = new MImapStore();
                await store.ResetMImapUserInfoAsync();
            }

            var manager = new AccountManager();
            return await manager.UpdateAccountAsync(account);
        }
    }
}

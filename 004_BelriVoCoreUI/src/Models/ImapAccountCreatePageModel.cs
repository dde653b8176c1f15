/*
 * Creates, updates and finds mail accounts through AccountManager. Each parameterless overload
 * builds a new AccountManager and passes it to the overload that takes one, which returns null
 * when the manager or account is null. Creating an account through the single-argument overload
 * also resolves the sync behavior and starts an initial sync for the stored account.
 * SetMimapAccountArchive rewrites every X_MITHRAS account to the X_MITHRAS_TEMP protocol type with
 * its main-page group expanded.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using BelriVo.Core.Behavior;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Dependency;
using BelriVo.Core.Logging;
using BelriVo.Core.Protocol;
using BelriVo.Core.UI;
using BelriVo.Core.UI.Models;

using Unity;

namespace BelriVo.Core.UI.Models
{
    public class ImapAccountCreatePageModel : IImapAccountCreatePageModel
    {
        private const string LOG_TAG = nameof(ImapAccountCreatePageModel);

        public ImapAccountCreatePageModel()
        {
        }

        /// <summary>
        /// The initial sync is started only after the store call has finished, using the account
        /// object it returned rather than the one passed in.
        /// </summary>
        public async Task<IAccount> CreateAccount(IAccount account)
        {
            var insertedAccount = await CreateAccount(new AccountManager(), account);

            var syncBehavior = DependencyManager.Instance.Container.Resolve<ISyncBehavior>();
            syncBehavior.DoInitialSync(insertedAccount);

            return insertedAccount;
        }

        public async Task<IAccount> CreateAccount(AccountManager accountManager, IAccount account)
        {
            if (accountManager == null || account == null)
            {
                return null;
            }
            return await accountManager.CreateAccountAsync(account);
        }

        public async Task<IAccount> UpdateAccount(EditableAccount account)
        {
            return await UpdateAccount(new AccountManager(), account);
        }

        public async Task<IAccount> UpdateAccount(AccountManager accountManager, EditableAccount account)
        {
            if (accountManager == null || account == null)
            {
                return null;
            }
            return await accountManager.UpdateAccountAsync(account);
        }

        public async Task<IAccount> GetImapAccount()
        {
            return await GetImapAccount(new AccountManager());
        }

        public async Task<IAccount> GetImapAccount(AccountManager accountManager)
        {
            if (accountManager == null)
            {
                return null;
            }

            var allAccounts = await accountManager.GetAllAccountAsync();
            // LastOrDefault returns the last IMAP account in the order the manager lists them,
            // e.g. with two IMAP accounts the second one; with none it returns null.
            var imapAccount = allAccounts.LastOrDefault(arg => arg.ProtocolType == ProtocolType.IMAP);
            return imapAccount;
        }

        public async Task SetMimapAccountArchive()
        {
            var accountManager = new AccountManager();

            var allAccounts = await accountManager.GetAllAccountAsync();
            // Updates run one at a time, each awaited before the next; once retyped, accounts no
            // longer match X_MITHRAS, so a second call finds nothing to change.
            foreach (var account in allAccounts.Where(a => a.ProtocolType == ProtocolType.X_MITHRAS))
            {
                var editableAccount = new EditableAccount(account);
                editableAccount.ProtocolType = ProtocolType.X_MITHRAS_TEMP;
                editableAccount.MainPageGroupCollapsed = false;
                await accountManager.UpdateAccountAsync(editableAccount);
            }
        }
    }
}

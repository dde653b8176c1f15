/*
 * Sets the title of an account's header on the main page. The base class computes its title first,
 * and then this class overwrites it. Archive-type accounts get a fixed archived label. Other
 * accounts get an empty title when the injected single-account check returns true, and their
 * account name when it returns false.
 */
using System;
using BelriVo.Core;
using BelriVo.Core.Data.Models;
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;
using BelriVo.Core.UI.Dependency;
using BelriVo.Core.UI.Models.Main;
using BelriVo.Core.UI.Resources;

namespace DRARINIX
{
    public class DrarinixAccountHeaderOperator : AccountHeaderOperator
    {
        /// <summary>
        /// Evaluated on every title update, so the title follows the account list at the time of
        /// the call.
        /// </summary>
        private readonly Func<bool> _checkSingleAccount;
        
        public DrarinixAccountHeaderOperator(
            CommonDataStore dataStore,
            AccountManager accountManager,
            IAccount account,
            IFolderDisplayResolver folderDisplayResolver,
            IFilterDisplayResolver filterDisplayResolver,
            Func<bool> checkSingleAccount)
            : base(dataStore, accountManager, account, folderDisplayResolver, filterDisplayResolver)
        {
            _checkSingleAccount = checkSingleAccount;
        }

        public override void UpdateTitle()
        {
            // The base update runs first, so every value assigned below replaces the one the base
            // set.
            base.UpdateTitle();

            if (Account.ProtocolType == ProtocolType.Archive)
            {
                Title.Value = AppResources.ArchivedAccountLabel;

                return;
            }

            Title.Value = _checkSingleAccount.Invoke() ? "" : Account.AccountName;
        }
    }
}

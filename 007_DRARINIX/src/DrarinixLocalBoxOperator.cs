/*
 * A local-box group operator whose group level depends on the account count. After the base title
 * update, it sets the level to in-account or out-account from the injected single-account check.
 */
using System;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Dependency;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Models.Main;

namespace DRARINIX
{
    public class DrarinixLocalBoxOperator : LocalBoxOperator
    {
        private readonly Func<bool> _checkSingleAccount;

        public DrarinixLocalBoxOperator(
            CommonDataStore dataStore,
            IFolderDisplayResolver folderDisplayResolver,
            IFilterDisplayResolver filterDisplayResolver,
            Func<bool> checkSingleAccount)
            : base(dataStore, folderDisplayResolver, filterDisplayResolver)
        {
            _checkSingleAccount = checkSingleAccount;
        }

        public override void UpdateTitle()
        {
            base.UpdateTitle();

            // The check runs on each UpdateTitle call rather than once at construction. If
            // accounts are added or removed, the level changes at the next title update.
            GroupLevel.Value = _checkSingleAccount.Invoke() ? MainPageGroupLevel.InAccount : MainPageGroupLevel.OutAccount;
        }
    }
}

/*
 * Chooses the behavior object for an account from its service type and from whether it is the
 * primary account. Generic and Int4TDocomo accounts get the IMAP behavior with a primary or
 * sub-account sync behavior, while MImap accounts get the same MImap behavior either way. The
 * primary account comes from the AccountManager held in _manager.
 */
using BelriVo.Core;
using BelriVo.Core.Common.Utility;
using DRARINIX.Common.Account;
using DRARINIX.Common.Behavior.ProtocolSyncActionBehavior;

namespace DRARINIX
{
    public class DrarinixAccountBehaviorResolver : AccountBehaviorResolver
    {
        private AccountManager _manager;

        public DrarinixAccountBehaviorResolver()
        {
            // The manager is built around this resolver itself; the internal constructor lets a
            // caller supply another manager instead.
            this._manager = new AccountManager(this);
        }

        internal DrarinixAccountBehaviorResolver(AccountManager manager)
        {
            this._manager = manager;
        }

        public override IAccountBehavior Resolve(IAccount account)
        {
            // The primary account is looked up again through TaskUtil.GetResult on every call, so
            // it is never cached here.
            if (account.AccountId == GetPrimaryAccount().AccountId)
            {
                switch (account.ServiceType)
                {
                    case AccountServiceType.Generic:
                    case AccountServiceType.Int4TDocomo:
                        return new DrarinixImapAccountBehavior(new DrarinixPrimaryImapSyncBehavior(account));
                    case AccountServiceType.MImap:
                        return new DrarinixMImapAccountBehavior(new DrarinixMImapSyncActionBehavior(account));
                }
            }
            else
            {
                switch (account.ServiceType)
                {
                    case AccountServiceType.Generic:
                    case AccountServiceType.Int4TDocomo:
                        return new DrarinixImapAccountBehavior(new DrarinixSubAccountImapSyncBehavior(account));
                    case AccountServiceType.MImap:
                        return new DrarinixMImapAccountBehavior(new DrarinixMImapSyncActionBehavior(account));
                }
            }

            // Any other service type, whether primary or not, falls through to the base resolver.
            return base.Resolve(account);
        }

        private IAccount GetPrimaryAccount()
        {
            return TaskUtil.GetResult<IAccount>(() =>
            {
                return DrarinixAccountManager.GetPrimaryAccountAsync(_manager);
            });
        }
    }
}

/*
 * Makes sure the mail composer starts with an account. When the navigation parameters carry none,
 * the primary account is looked up through DrarinixAccountManager and written into the parameters
 * before the base initialization runs. When the base class later resolves an account, a Mimap4
 * account is swapped for the primary account.
 */
using System.Threading.Tasks;
using BelriVo.Core;
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;
using BelriVo.Core.UI.Models;
using Prism.Navigation;
using BelriVo.Core.UI.Extensions;
using DRARINIX.Common.Account;

namespace DRARINIX.Models
{
    /// <summary>
    /// メール作成ページModelクラス
    /// </summary>
    public class DrarinixMailComposerModel : MailComposerModel
    {
        /// <inheritDoc />
        public override async Task Initialize(CommonDataStore dataStore, NavigationParameters param)
        {
            // param may be null, and then account is null too.
            var account = param?.GetAccount();
            // This has to run before base.Initialize, so that the base class reads parameters that
            // already hold an account.
            param = await SetPrimaryAccountIfOfAccountNull(account, param);
            await base.Initialize(dataStore, param);
        }

        /// <summary>
        /// お客様アカウントが初期化されていないとき、お客様アカウントをセットして返却します。
        /// </summary>
        /// <param name="account"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        internal async Task<NavigationParameters> SetPrimaryAccountIfOfAccountNull(IAccount account,
            NavigationParameters param)
        {
            // An account that is already present leaves the parameters untouched.
            if (account != null) return param;
            // SetAccountManager is virtual, so a subclass can supply the manager used for this
            // lookup.
            var primaryAccount = await DrarinixAccountManager.GetPrimaryAccountAsync(SetAccountManager());
            return param.SetAccount(primaryAccount);
        }

        /// <summary>
        /// テストしやすいように分離
        /// </summary>
        /// <returns></returns>
        public virtual AccountManager SetAccountManager()
        {
            return new AccountManager();
        }

        /// <summary>
        /// Mimap4アカウントの場合はお客様アカウントを返却します。
        /// </summary>
        protected override async Task<IAccount> ResolveAccountAsync(IAccount account)
        {
            // Only Mimap4 accounts are replaced by the primary account. Every other protocol type
            // is returned unchanged.
            if (account.ProtocolType == ProtocolType.Mimap4)
            {
                return await DrarinixAccountManager.GetPrimaryAccountAsync(new AccountManager());
            }

            return account;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DrarinixMailComposerModel() : base()
        {
        }
    }
}

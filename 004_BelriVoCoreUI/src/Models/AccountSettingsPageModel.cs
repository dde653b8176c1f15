using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models.Setting;
using BelriVo.Core.UI.Resources;
using Prism.Navigation;
using Reactive.Bindings;
using Xamarin.Forms;

namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// One entry per account, each opening its details page. When no account is left the
    /// completion command runs, so the page can close.
    /// </summary>
    public class AccountSettingsPageModel : IAccountSettingsPageModel
    {
        /// <summary>
        /// How many accounts the client holds at most.
        /// </summary>
        protected virtual int MaxAccountCount => 10;

        protected AccountManager AccountManager { get; }

        public Command CompletionWithoutAccountCommand { get; set; }

        public ReactiveCollection<SettingGroupModel> SettingGroups { get; } = new ReactiveCollection<SettingGroupModel>();

        public AccountSettingsPageModel() : this(new AccountManager())
        {
        }

        public AccountSettingsPageModel(AccountManager accountManager)
        {
            AccountManager = accountManager;
        }

        public async Task Initialize()
        {
            var accounts = await AccountManager.GetAllAccountAsync();
            if (!accounts.Any())
            {
                CompletionWithoutAccountCommand?.Execute(null);
                return;
            }

            var group = new SettingGroupModel(AppResources.AccountSetting);
            foreach (var account in accounts)
            {
                group.Add(SettingItemModel.NavigationItem(
                    account.MailAddress,
                    "AccountDetailsPage",
                    () => new NavigationParameters().SetAccountDetailsPageModel(account)));
            }

            SettingGroups.ClearOnScheduler();
            SettingGroups.AddOnScheduler(group);
        }

        public virtual async Task<bool> CanAddMoreAccount()
        {
            var accounts = await AccountManager.GetAllAccountAsync();
            return accounts.Count < MaxAccountCount;
        }

        public virtual Task<bool> CanAddAccountAsync()
        {
            return CanAddMoreAccount();
        }

        public void Dispose()
        {
            SettingGroups.Dispose();
        }
    }
}

/*
 * Supplies the account-creation page with two groups of choices. The provisioning group's entries
 * carry navigation parameters that fix the server configuration, and for the last entry also the
 * M-IMAP setting mode. The direct-input group's IMAP and M-IMAP entries navigate with no
 * parameters.
 */
using DRARINIX.Extensions;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Extensions;
using DRARINIX.ImapProvisioning;

namespace DRARINIX.Models
{
    /// <summary>
    /// KDDI用アカウント作成ページModel
    /// </summary>
    public class DrarinixAccountCreatePageModel : AccountCreatePageModel
    {
        /// <summary>
        /// Overrides the base page's group list. Groups and items appear in the order built here,
        /// with provisioning first.
        /// </summary>
        protected override AccountGroupModel[] CreateAccountGroups()
        {
            return new AccountGroupModel[]
            {
                //　プロビジョニング
                new AccountGroupModel("プロビジョニング")
                {
                    // Each item pairs a display title with a navigation target name. The two
                    // automatic entries differ only in the ServerConfigurationType passed on.
                    new AccountItemModel("自動設定(商用)", "DrarinixAutoProduction",
                        new Prism.Navigation.NavigationParameters()
                        .SetServerConfigurationType(ServerConfigurationType.Production)),

                    new AccountItemModel("自動設定(検証用)", "DrarinixAutoDevelopment",
                        new Prism.Navigation.NavigationParameters()
                        .SetServerConfigurationType(ServerConfigurationType.Development)),

                    new AccountItemModel("M-IMAP(商用)", "MimapProduction",
                        new Prism.Navigation.NavigationParameters()
                        .SetAccountSettingMode(AccountSettingMode.Mimap)
                        .SetServerConfigurationType(ServerConfigurationType.Production))
                },

                //　直接入力
                new AccountGroupModel("直接入力")
                {
                    // IMAP
                    new AccountItemModel("IMAP", "Imap"),
                    // M-IMAP
                    new AccountItemModel("M-IMAP", "Mimap")
                },
            };
        }
    }
}

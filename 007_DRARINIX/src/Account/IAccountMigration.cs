/*
 * Contract implemented by AccountMigration: it creates and updates IMAP accounts from a
 * SettingResponse, migrates or replaces an existing account, and creates or updates sub-accounts
 * from a CombiSetResponse.
 */
using System.Threading.Tasks;
using BelriVo.Core;
using DRARINIX.ImapProvisioning.Models;

namespace DRARINIX.Account
{
    public interface IAccountMigration
    {
        Task<IAccount> CreateImapAccountAsync(SettingResponse setting);

        /// <summary>
        /// A null serviceType falls back to the default service type.
        /// </summary>
        Task<IAccount> CreateImapAccountAsync(SettingResponse setting, AccountServiceType? serviceType);

        Task<IAccount> UpdateImapAccountAsync(IAccount account, SettingResponse setting);

        /// <summary>
        /// Unlike the two-argument overload, this one always overwrites the stored service type.
        /// </summary>
        Task<IAccount> UpdateImapAccountAsync(IAccount account, SettingResponse setting, AccountServiceType serviceType);

        Task<MigrationResult> MigrateToImapAccountAsync(IAccount account, SettingResponse setting);

        /// <summary>
        /// A null oldAccount creates the account; a non-null one must be M-IMAP.
        /// </summary>
        Task<MigrationResult> CreateOrUpdateMimapAccountAsync(IAccount oldAccount, IAccount account);

        Task<MigrationResult> MigrateToImapAccountAsync(IAccount account, SettingResponse setting, AccountServiceType serviceType);

        Task<IAccount> CreateSubAccountAsync(CombiSetResponse combiSetting);

        Task<IAccount> UpdateSubAccountAsync(IAccount account, CombiSetResponse combiSetting);
    }
}

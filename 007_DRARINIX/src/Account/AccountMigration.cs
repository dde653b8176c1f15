/*
 * Turns provisioning settings into IMAP accounts and moves existing accounts onto IMAP, storing
 * every result through the one AccountManager in _accountManager. The public create and update
 * overloads pass into private Internal methods. Those methods build or edit an account from a
 * SettingResponse with BuildImapAccount or EditAccount, then hand it to the manager.
 * MigrateToImapAccountInternalAsync picks a path by the existing account's protocol. No account
 * means create. M-IMAP or Archive means delete its folder notification group, archive it, then
 * create a new IMAP account. IMAP means update in place. CombiSetResponse input is first mapped to
 * a SettingResponse by the extension class, and MigrationResult carries the old and new accounts
 * back.
 */
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core;
using BelriVo.Core.Dependency;
using Unity;
using BelriVo.Core.Protocol;
using DRARINIX.ImapProvisioning.Models;

namespace DRARINIX.Account
{
    public class AccountMigration : IAccountMigration
    {
        /// <summary>
        /// Fallback receive port, used when the setting's IMAP port string does not parse as an
        /// int; for example null or "abc" gives 993.
        /// </summary>
        private const int DefaultImapPort = 993;
        /// <summary>
        /// Fallback send port, used by the same rule: a SmtpPort of "" or "x" yields 587.
        /// </summary>
        private const int DefaultSmtpPort = 587;

        /// <summary>
        /// Every create and update in the class goes through this manager; it is set once by a
        /// constructor and never reassigned.
        /// </summary>
        private AccountManager _accountManager;

        /// <summary>
        /// Creates its own AccountManager.
        /// </summary>
        public AccountMigration()
        {
            _accountManager = new AccountManager();
        }

        /// <summary>
        /// Uses the given manager in place of a new one; it is stored without a null check.
        /// </summary>
        internal AccountMigration(AccountManager manager)
        {
            _accountManager = manager;
        }

        /// <summary>
        /// Shared body of both CreateImapAccountAsync overloads and of the M-IMAP/Archive migration
        /// path. Because the method is not async, an exception from BuildImapAccount is thrown
        /// straight to the caller instead of inside the returned task.
        /// </summary>
        private Task<IAccount> CreateImapAccountInternalAsync(
            SettingResponse setting,
            AccountServiceType? serviceType = null)
        {
            var account = BuildImapAccount(setting, serviceType);
            return _accountManager.CreateAccountAsync(account);
        }

        /// <summary>
        /// Passes no service type, so BuildImapAccount falls back to CbAo63.
        /// </summary>
        public Task<IAccount> CreateImapAccountAsync(SettingResponse setting)
        {
            return CreateImapAccountInternalAsync(setting);
        }

        /// <summary>
        /// A null serviceType gives the same CbAo63 default as the one-argument overload.
        /// </summary>
        public Task<IAccount> CreateImapAccountAsync(SettingResponse setting, AccountServiceType? serviceType)
        {
            return CreateImapAccountInternalAsync(setting, serviceType);
        }

        /// <summary>
        /// Maps each setting field onto a new IMAP4 account: the mail address also becomes the
        /// account name, both directions use SSL, and ports parse with defaults. For example
        /// ImapPort "143" gives 143 and an empty string gives 993. A null service type becomes
        /// CbAo63.
        /// </summary>
        private IAccount BuildImapAccount(SettingResponse setting, AccountServiceType? serviceType = null)
        {
            return new AccountBuilder()
                .ProtocolType(ProtocolType.IMAP4)
                .MailAddress(setting.MailAddr)
                .AccountName(setting.MailAddr)
                .ReceiveUserName(setting.ImapId)
                .ReceivePassword(setting.ImapPassword)
                .ReceiveServerAddress(setting.ImapAddress)
                .ReceivePort(ParseInt(setting.ImapPort, DefaultImapPort))
                .ReceiveSecurity(AccountSecureSocketOptions.SSL)
                .SendUserName(setting.SmtpId)
                .SendPassword(setting.SmtpPassword)
                .SendServerAddress(setting.SmtpAddress)
                .SendPort(ParseInt(setting.SmtpPort, DefaultSmtpPort))
                .SendSecurity(AccountSecureSocketOptions.SSL)
                .ServiceType(serviceType ?? AccountServiceType.CbAo63)
                .TelNo(setting.TelNo)
                .Build();
        }

        /// <summary>
        /// Stores the account as given, with no protocol check; CreateOrUpdateMimapAccountAsync
        /// uses it for new M-IMAP accounts.
        /// </summary>
        public Task<IAccount> CreateAccountAsync(IAccount account)
        {
            return _accountManager.CreateAccountAsync(account);
        }

        /// <summary>
        /// Only the old account's protocol is checked; the replacement account is saved unchecked.
        /// A non-MIMAP4 old account throws InvalidOperationException, and a null one throws
        /// NullReferenceException at the property access.
        /// </summary>
        public Task<IAccount> UpdateMimapAccountAsync(IAccount oldAccount, IAccount account)
        {
            if (oldAccount.ProtocolType == ProtocolType.MIMAP4)
            {
                return _accountManager.UpdateAccountAsync(account);
            }

            throw new System.InvalidOperationException("Account must be M-IMAP.");
        }

        /// <summary>
        /// Edits only IMAP4 accounts; any other protocol throws, which is why migration sends
        /// M-IMAP and Archive accounts through archive-and-create instead.
        /// </summary>
        private Task<IAccount> UpdateImapAccountInternalAsync(IAccount account,
            SettingResponse setting,
            AccountServiceType? serviceType = null)
        {
            if (account.ProtocolType == ProtocolType.IMAP4)
            {
                var edited = EditAccount(account, setting, serviceType);
                return _accountManager.UpdateAccountAsync(edited);
            }

            throw new System.InvalidOperationException("Account must be IMAP.");
        }

        /// <summary>
        /// Passes no service type, so EditAccount leaves the account's stored service type
        /// unchanged.
        /// </summary>
        public Task<IAccount> UpdateImapAccountAsync(IAccount account, SettingResponse setting)
        {
            return UpdateImapAccountInternalAsync(account, setting);
        }

        /// <summary>
        /// The non-nullable serviceType always overwrites the stored one.
        /// </summary>
        public Task<IAccount> UpdateImapAccountAsync(IAccount account, SettingResponse setting,
            AccountServiceType serviceType)
        {
            return UpdateImapAccountInternalAsync(account, setting, serviceType);
        }

        /// <summary>
        /// Copies the account into an EditableAccount and overwrites its address, name,
        /// credentials, servers, ports and TelNo from the setting. Unlike BuildImapAccount, it sets
        /// no protocol type and no socket security.
        /// </summary>
        private IAccount EditAccount(IAccount account, SettingResponse setting,
            AccountServiceType? serviceType = null)
        {
            var editable = new EditableAccount(account)
            {
                MailAddress = setting.MailAddr,
                AccountName = setting.MailAddr,
                ReceiveUserName = setting.ImapId,
                ReceivePassword = setting.ImapPassword,
                ReceiveServerAddress = setting.ImapAddress,
                ReceivePort = ParseInt(setting.ImapPort, DefaultImapPort),
                SendUserName = setting.SmtpId,
                SendPassword = setting.SmtpPassword,
                SendServerAddress = setting.SmtpAddress,
                SendPort = ParseInt(setting.SmtpPort, DefaultSmtpPort),
                TelNo = setting.TelNo,
            };

            // Null keeps the existing service type instead of applying the CbAo63 default used on
            // creation.
            if (serviceType.HasValue)
            {
                editable.ServiceType = serviceType.Value;
            }

            return editable;
        }

        /// <summary>
        /// Chooses the path from the existing account, checked in order: null, then MIMAP4 or
        /// Archive, then IMAP4; any other protocol throws.
        /// </summary>
        private async Task<MigrationResult> MigrateToImapAccountInternalAsync(IAccount account, SettingResponse setting,
            AccountServiceType? serviceType = null)
        {
            // No existing account: a fresh account is created and OldAccount stays null in the
            // result.
            if (account is null)
            {
                var result = await CreateImapAccountAsync(setting, serviceType);
                return new MigrationResult { NewAccount = result };
            }

            else if (account.ProtocolType == ProtocolType.MIMAP4 || account.ProtocolType == ProtocolType.Archive)
            {
                // The steps run one after another: notification group deletion, then archiving,
                // then creation. If creation fails, the old account has already been archived and
                // has lost its group.
                await DeleteFolderNotificationGroup(account);
                var archiveAccount = await SetAccountArchiveAsync(account);
                // The archived account stays stored with protocol Archive, and the new IMAP
                // account is created beside it.
                var result = await CreateImapAccountInternalAsync(setting, serviceType);
                return new MigrationResult { OldAccount = archiveAccount, NewAccount = result };
            }

            else if (account.ProtocolType == ProtocolType.IMAP4)
            {
                // OldAccount is the object passed in, not a reloaded copy; NewAccount is what the
                // manager returns.
                var result = await UpdateImapAccountInternalAsync(account, setting, serviceType);
                return new MigrationResult { OldAccount = account, NewAccount = result };
            }

            // Reached for any protocol other than MIMAP4, Archive or IMAP4.
            throw new System.InvalidOperationException("Account must be M-IMAP or IMAP.");
        }

        /// <summary>
        /// Adds or updates a M-IMAP account.
        /// </summary>
        /// <param name="oldAccount">An old account. if null is passed adds a new account. Or update a old account</param>
        /// <param name="account">A M-IMAP account.</param>
        /// <returns>Migration result.</returns>
        public async Task<MigrationResult> CreateOrUpdateMimapAccountAsync(IAccount oldAccount, IAccount account)
        {
            // With no old account, the given account is stored through CreateAccountAsync with no
            // protocol check.
            if (oldAccount == null)
            {
                var result = await CreateAccountAsync(account);
                return new MigrationResult { NewAccount = result };
            }

            else if (oldAccount.ProtocolType == ProtocolType.MIMAP4)
            {
                // The account is updated as given; nothing from oldAccount is copied into it.
                var result = await UpdateMimapAccountAsync(oldAccount, account);
                return new MigrationResult { OldAccount = oldAccount, NewAccount = result };
            }

            // A non-null old account that is IMAP or Archive is rejected.
            throw new System.InvalidOperationException("Account must be M-IMAP.");
        }

        /// <summary>
        /// Updates one account to IMAP account.
        /// If M-IMAP/Archive account is valid, replace it with new one.
        /// If IMAP account is valid, update it.
        /// </summary>
        /// <param name="account">One account. M-IMAP or Archive account can be passed.</param>
        /// <param name="setting">An Imap setting.</param>
        /// <returns>Migration result.</returns>
        public async Task<MigrationResult> MigrateToImapAccountAsync(IAccount account, SettingResponse setting)
        {
            // Passes no service type: a created account gets CbAo63, and an updated IMAP account
            // keeps its own.
            return await MigrateToImapAccountInternalAsync(account, setting);
        }

        public async Task<MigrationResult> MigrateToImapAccountAsync(IAccount account, SettingResponse setting,
            AccountServiceType serviceType)
        {
            // The service type is applied on every path: create, archive-and-create, or update.
            return await MigrateToImapAccountInternalAsync(account, setting, serviceType);
        }

        /// <summary>
        /// Sets the protocol to Archive and MainPageGroupCollapsed to false. The stored result
        /// becomes MigrationResult.OldAccount.
        /// </summary>
        private Task<IAccount> SetAccountArchiveAsync(IAccount account)
        {
            var editable = new EditableAccount(account)
            {
                ProtocolType = ProtocolType.Archive,
                MainPageGroupCollapsed = false
            };

            return _accountManager.UpdateAccountAsync(editable);
        }

        /// <summary>
        /// Converts the combi setting, then updates the first stored account whose TelNo matches,
        /// or creates one if none matches. The match ignores protocol, so a matching non-IMAP4
        /// account makes the update throw.
        /// </summary>
        public async Task<IAccount> CreateSubAccountAsync(CombiSetResponse combiSetting)
        {
            var setting = combiSetting.CombiToSettingResponse();

            // Loads every account on each call; if several share a TelNo, only the first in the
            // manager's order is used, and a null TelNo matches any account whose TelNo is null.
            var account = (await _accountManager.GetAllAccountAsync())
                .FirstOrDefault(arg => arg.TelNo == setting.TelNo);

            if (account != null)
            {
                return await UpdateImapAccountAsync(account, setting);
            }
            else
            {
                return await CreateImapAccountAsync(setting);
            }
        }

        /// <summary>
        /// Does no TelNo lookup: the caller picks the account, which must be IMAP4 or the update
        /// throws.
        /// </summary>
        public Task<IAccount> UpdateSubAccountAsync(IAccount account, CombiSetResponse combiSetting)
        {
            var setting = combiSetting.CombiToSettingResponse();
            return UpdateImapAccountAsync(account, setting);
        }

        /// <summary>
        /// Resolves the folder notification service from the container at call time, not once per
        /// instance.
        /// </summary>
        private Task DeleteFolderNotificationGroup(IAccount account)
        {
            var service = DependencyManager
                .Instance
                .Container
                .Resolve<BelriVo.Core.Common.Notification.IFolderNotificationService>();

            return service.DeleteGroupAsync(account);
        }

        /// <summary>
        /// Uses int.TryParse with its default rules. " 993 " and "+993" give 993, but "99999999999"
        /// overflows and gives the default. "-1" gives -1, because no range check follows.
        /// </summary>
        private int ParseInt(string value, int defValue)
        {
            if (int.TryParse(value, out int intValue))
            {
                return intValue;
            }
            else
            {
                return defValue;
            }
        }
    }

    /// <summary>
    /// Adapts the combined sub-account response to the SettingResponse shape that the account
    /// methods take.
    /// </summary>
    internal static class CombiSetResponseExtension
    {
        /// <summary>
        /// Convert CombiSetResponse to SettingResponse
        /// </summary>
        internal static SettingResponse CombiToSettingResponse(this CombiSetResponse combiSetting)
        {
            // Each property copies the matching Combi-prefixed field; the port strings pass
            // through unparsed, so the ParseInt defaults apply later.
            return new SettingResponse
            {
                MailAddr = combiSetting.CombiMailAddr,           //メールアドレス
                ImapAddress = combiSetting.CombiImapAddress,     //着信サーバIMAPアドレス
                ImapPassword = combiSetting.CombiImapPassword,   //着信サーバIMAPパスワード
                ImapId = combiSetting.CombiImapId,               //着信サーバIMAPユーザー名
                ImapPort = combiSetting.CombiImapPort,           //着信サーバ IMAPポート
                SmtpAddress = combiSetting.CombiSmtpAddress,     //発信サーバSMTPアドレス
                SmtpPassword = combiSetting.CombiSmtpPassword,   //発信サーバSMTPパスワード
                SmtpId = combiSetting.CombiSmtpId,               //発信サーバSMTPユーザー名
                SmtpPort = combiSetting.CombiSmtpPort,           //発信サーバ SMTPポート
                TelNo = combiSetting.CombiTelNo
            };
        }
    }

    /// <summary>
    /// A value type whose default has both accounts null; a null OldAccount means no existing
    /// account was involved.
    /// </summary>
    public struct MigrationResult
    {
        public IAccount OldAccount { get; set; }

        public IAccount NewAccount { get; set; }
    }
}
